using UnityEngine;

public static class EditorWriter
{
    // ~~~~~~~~~~~~~~~~
    // Variables: Static
    // ~~~~~~~~~~~~~~~~

    private static RawScenarioDefinition.ScenarioDefinition workingScenario;

    // ~~~~~~~~~~~~~~~~~~~~
    // Initialization Section: Static
    // ~~~~~~~~~~~~~~~~~~~~

    public static void SetWorkingScenario(RawScenarioDefinition.ScenarioDefinition workingScenario)
    {
        EditorWriter.workingScenario = workingScenario;
    }

    // ~~~~~~~~~~~~~~~
    // Loop Section (Writer): Static
    // ~~~~~~~~~~~~~~~

    public static void LoadEnvironment()
    {
        // Scene selects an option only if the text matches an existing dropdown entry exactly;
        // otherwise the previous choice stays.
        GameObject envPanel = EditorUtility.FindInChildren(EditorOverseer.Instance.swarmEditor.gameObject, "EnvironmentPanel");

        EditorUtility.InsertValue(envPanel, "ScenarioName", EditorUtility.Type.InputField, workingScenario.scenarioName);
        EditorUtility.InsertValue(envPanel, "Scene", EditorUtility.Type.Dropdown, workingScenario.scene);
        EditorUtility.InsertValue(envPanel, "SimulationSpeed", EditorUtility.Type.NumberSlider, workingScenario.simulationSpeed);
    }

    // The first loop generates all listitems, the second loop subsequently fills them with their
    // content. For this to work correctly, the definition lists and item lists must be in SYNC,
    // i.e. have the same amount of entries and their indices correspond to the same entities.
    public static void LoadSwarms()
    {
        // Clearing first keeps the index of item i equal to definition i, which the second loop
        // relies on.
        EditorOverseer.Instance.swarmDefinitionsList.RemoveAll();

        foreach (RawScenarioDefinition.SwarmDefinition swarmDefinition in workingScenario.swarmDefinitions)
        {
            EditorOverseer.Instance.swarmDefinitionsList.AddItem();
        }

        // Note: When changing the swarmdefinitionlist, relationdefinitionlist or any other of their dependants,
        // synchro with the listitem visuals must be taken into account (call AddItem or similar functions of the
        // list to create a listitem for any new definition or remove existing ones)

        for (int i = 0; i < workingScenario.swarmDefinitions.Count; i++)
        {
            RawScenarioDefinition.SwarmDefinition swarmDefinition = workingScenario.swarmDefinitions[i];
            GameObject listItem = EditorOverseer.Instance.swarmDefinitionsList.Items[i];

            EditorUtility.InsertValue(listItem, "SwarmName", EditorUtility.Type.InputField, swarmDefinition.swarmName);

            // ExtractNumbers runs three times on the same string and needs at least three numbers,
            // otherwise indexing throws.
            EditorUtility.InsertValue(listItem, "SwarmColorR", EditorUtility.Type.InputField, EditorUtility.ExtractNumbers(swarmDefinition.swarmColor)[0]);
            EditorUtility.InsertValue(listItem, "SwarmColorG", EditorUtility.Type.InputField, EditorUtility.ExtractNumbers(swarmDefinition.swarmColor)[1]);
            EditorUtility.InsertValue(listItem, "SwarmColorB", EditorUtility.Type.InputField, EditorUtility.ExtractNumbers(swarmDefinition.swarmColor)[2]);

            EditorUtility.InsertValue(listItem, "PopulationSize", EditorUtility.Type.InputField, swarmDefinition.populationSize);
            EditorUtility.InsertValue(listItem, "MinimalVelocity", EditorUtility.Type.InputField, swarmDefinition.minimalVelocity);
            EditorUtility.InsertValue(listItem, "MaximalVelocity", EditorUtility.Type.InputField, swarmDefinition.maximalVelocity);
            EditorUtility.InsertValue(listItem, "MaximalAngularVelocity", EditorUtility.Type.InputField, swarmDefinition.maximalAngularVelocity);
            EditorUtility.InsertValue(listItem, "Inertia", EditorUtility.Type.InputField, swarmDefinition.inertia);
            EditorUtility.InsertValue(listItem, "Enable3DMovement", EditorUtility.Type.Toggle, swarmDefinition.enable3DMovement);
            EditorUtility.InsertValue(listItem, "ViewRange", EditorUtility.Type.InputField, swarmDefinition.viewRange);
            EditorUtility.InsertValue(listItem, "MentalCapacity", EditorUtility.Type.InputField, swarmDefinition.mentalCapacity);
            EditorUtility.InsertValue(listItem, "RandomizationStrength", EditorUtility.Type.InputField, swarmDefinition.randomizationStrength);
            EditorUtility.InsertValue(listItem, "RandomizationSpread", EditorUtility.Type.InputField, swarmDefinition.randomizationSpread);

            CrossReferenceList swarmInfluences = EditorUtility.FindInChildren(listItem, "Panel_Relations").GetComponent<CrossReferenceList>();

            // Relation rows are cleared and rebuilt so that row n lines up with relationPairs[n].
            swarmInfluences.RemoveAll();

            foreach (RelationPair relationPair in swarmDefinition.relationPairs)
            {
                swarmInfluences.AddItem();
            }

            for (int n = 0; n < swarmDefinition.relationPairs.Count; n++)
            {
                RelationPair relationPair = swarmDefinition.relationPairs[n];
                GameObject influencePair = swarmInfluences.Items[n];

                // Note: The dropdown field must be updated with currently available relation names before it's
                // showing value can be changed
                EditorUtility.FindInChildren(influencePair, "Relation").GetComponent<DropdownDriver>().ForceUpdate();

                EditorUtility.InsertValue(influencePair, "ReferenceName", EditorUtility.Type.Text, relationPair.swarmName);
                EditorUtility.InsertValue(influencePair, "Relation", EditorUtility.Type.Dropdown, relationPair.relationName);
            }
        }
    }

    public static void LoadRelations()
    {
        EditorOverseer.Instance.relationDefinitionsList.RemoveAll();

        foreach (RawScenarioDefinition.RelationDefinition relationDefinition in workingScenario.relationDefinitions)
        {
            EditorOverseer.Instance.relationDefinitionsList.AddItem();
        }

        for (int i = 0; i < workingScenario.relationDefinitions.Count; i++)
        {
            RawScenarioDefinition.RelationDefinition relationDefinition = workingScenario.relationDefinitions[i];
            GameObject listItem = EditorOverseer.Instance.relationDefinitionsList.Items[i];

            EditorUtility.InsertValue(listItem, "RelationName", EditorUtility.Type.InputField, relationDefinition.relationName);
            EditorUtility.InsertValue(listItem, "AttractionFunction", EditorUtility.Type.InputField, relationDefinition.attractionFunction);
            EditorUtility.InsertValue(listItem, "RepulsionFunction", EditorUtility.Type.InputField, relationDefinition.repulsionFunction);
        }
    }
}
