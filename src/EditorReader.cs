/*
 * Copies the editor UI's current values into a shared scenario object as plain strings.
 * SetWorkingScenario must be called first, because ReadEnvironment, ReadSwarms and ReadRelations
 * all write into that stored object, each filling its own part. Widgets are found by child name
 * through EditorUtility.FindInChildren and ExtractValue, so a renamed UI object produces null
 * values and a log message instead of data. Swarm and relation definitions are rebuilt from
 * scratch on every call, in the order of the editor's list items.
 */
using UnityEngine;

public static class EditorReader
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
        // The object is kept by reference, and later read calls change it in place, so the caller
        // sees the results without any return value.
        EditorReader.workingScenario = workingScenario;
    }

    // ~~~~~~~~~~~~~~~
    // Loop Section (Reader): Static
    // ~~~~~~~~~~~~~~~

    // Note: Scene must be an entry in the Unity dropdown field!
    public static void ReadEnvironment()
    {
        // All three environment values are looked up under this one panel, so a matching name
        // elsewhere in the swarm editor is not picked up.
        GameObject envPanel = EditorUtility.FindInChildren(EditorOverseer.Instance.swarmEditor.gameObject, "EnvironmentPanel");

        workingScenario.scenarioName = EditorUtility.ExtractValue(envPanel, "ScenarioName", EditorUtility.Type.InputField);
        workingScenario.scene = EditorUtility.ExtractValue(envPanel, "Scene", EditorUtility.Type.Dropdown);
        // The slider value comes back as an invariant-culture string, so a fraction is written
        // with a dot in any system locale.
        workingScenario.simulationSpeed = EditorUtility.ExtractValue(envPanel, "SimulationSpeed", EditorUtility.Type.NumberSlider);
    }

    public static void ReadSwarms()
    {
        // Clearing first keeps repeated reads from adding duplicates. Afterwards the definitions
        // match the UI list one for one by index.
        workingScenario.swarmDefinitions.Clear();

        for (int i = 0; i < EditorOverseer.Instance.swarmDefinitionsList.Items.Count; i++)
        {
            GameObject listItem = EditorOverseer.Instance.swarmDefinitionsList.Items[i];
            RawScenarioDefinition.SwarmDefinition newSwarmDefinition = new RawScenarioDefinition.SwarmDefinition();

            workingScenario.swarmDefinitions.Add(newSwarmDefinition);

            newSwarmDefinition.swarmName = EditorUtility.ExtractValue(listItem, "SwarmName", EditorUtility.Type.InputField);
            // The three channel fields are joined with spaces and reformatted as one 3-tuple, e.g.
            // R "255", G "0", B "128" become "(255, 0, 128)". An empty channel contributes its
            // placeholder text. If fewer than three numbers result, no tuple is complete and the
            // color becomes an empty string.
            newSwarmDefinition.swarmColor = EditorUtility.FormatNumberTuples(EditorUtility.ExtractValue(listItem, "SwarmColorR", EditorUtility.Type.InputField) + " " +
                                                                             EditorUtility.ExtractValue(listItem, "SwarmColorG", EditorUtility.Type.InputField) + " " +
                                                                             EditorUtility.ExtractValue(listItem, "SwarmColorB", EditorUtility.Type.InputField), 3);
            newSwarmDefinition.populationSize = EditorUtility.ExtractValue(listItem, "PopulationSize", EditorUtility.Type.InputField);
            newSwarmDefinition.minimalVelocity = EditorUtility.ExtractValue(listItem, "MinimalVelocity", EditorUtility.Type.InputField);
            newSwarmDefinition.maximalVelocity = EditorUtility.ExtractValue(listItem, "MaximalVelocity", EditorUtility.Type.InputField);
            newSwarmDefinition.maximalAngularVelocity = EditorUtility.ExtractValue(listItem, "MaximalAngularVelocity", EditorUtility.Type.InputField);
            newSwarmDefinition.inertia = EditorUtility.ExtractValue(listItem, "Inertia", EditorUtility.Type.InputField);
            // Stored as "True" or "False".
            newSwarmDefinition.enable3DMovement = EditorUtility.ExtractValue(listItem, "Enable3DMovement", EditorUtility.Type.Toggle);
            newSwarmDefinition.viewRange = EditorUtility.ExtractValue(listItem, "ViewRange", EditorUtility.Type.InputField);
            newSwarmDefinition.mentalCapacity = EditorUtility.ExtractValue(listItem, "MentalCapacity", EditorUtility.Type.InputField);
            newSwarmDefinition.randomizationStrength = EditorUtility.ExtractValue(listItem, "RandomizationStrength", EditorUtility.Type.InputField);
            newSwarmDefinition.randomizationSpread = EditorUtility.ExtractValue(listItem, "RandomizationSpread", EditorUtility.Type.InputField);

            // The search starts at this list item, so it finds only this swarm's relation panel.
            CrossReferenceList swarmInfluences = EditorUtility.FindInChildren(listItem, "Panel_Relations").GetComponent<CrossReferenceList>();

            for (int n = 0; n < swarmInfluences.Items.Count; n++)
            {
                GameObject influencePair = swarmInfluences.Items[n];
                RelationPair newRelationPair = new RelationPair();

                // The referenced swarm name comes from a plain Text label, while the relation is
                // the selected dropdown option's caption, not its index.
                newRelationPair.swarmName = EditorUtility.ExtractValue(influencePair, "ReferenceName", EditorUtility.Type.Text);
                newRelationPair.relationName = EditorUtility.ExtractValue(influencePair, "Relation", EditorUtility.Type.Dropdown);

                newSwarmDefinition.relationPairs.Add(newRelationPair);
            }
        }
    }

    public static void ReadRelations()
    {
        workingScenario.relationDefinitions.Clear();

        for (int i = 0; i < EditorOverseer.Instance.relationDefinitionsList.Items.Count; i++)
        {
            GameObject listItem = EditorOverseer.Instance.relationDefinitionsList.Items[i];
            RawScenarioDefinition.RelationDefinition newRelationDefinition = new RawScenarioDefinition.RelationDefinition();

            workingScenario.relationDefinitions.Add(newRelationDefinition);

            newRelationDefinition.relationName = EditorUtility.ExtractValue(listItem, "RelationName", EditorUtility.Type.InputField);
            // A definition such as "0 1 2 3 4" becomes "(0, 1), (2, 3)": numbers are paired in
            // order and an unpaired last number is dropped.
            newRelationDefinition.attractionFunction = EditorUtility.FormatNumberTuples(EditorUtility.ExtractValue(listItem, "AttractionFunction", EditorUtility.Type.InputField));
            newRelationDefinition.repulsionFunction = EditorUtility.FormatNumberTuples(EditorUtility.ExtractValue(listItem, "RepulsionFunction", EditorUtility.Type.InputField));
        }
    }
}
