/*
 * Turns mouse and keyboard input into camera, simulation and debug-display actions for a running
 * swarm scenario, and shows a text readout of its state. Each frame Update calls RelayInput, which
 * polls Unity's Input and dispatches to the On... handlers, then rebuilds the info text. The
 * left-button flag set on press is read by OnMouseMove to drag whichever rotators exist. Holding
 * the right button places a point influencer each frame, and releasing the button switches it off.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ControlCenter : MonoBehaviour
{
    [SerializeField] protected Text infoField;
    [SerializeField] protected ArcballRotator arcballRotator;
    [SerializeField] protected TurntableRotator turntableRotator;
    [SerializeField] protected SwarmManager swarmManager;
    /// <summary>
    /// Set on the press frame and cleared on release; OnMouseMove drags the view only while it is
    /// true.
    /// </summary>
    protected bool leftMouseButtonDown;
    protected bool rightMouseButtonDown;
    protected int currentScene;
    /// <summary>
    /// Cursor position from the previous mouse-move event, passed to the rotators as the start
    /// point of a drag step.
    /// </summary>
    float lastCursorPosX;
    float lastCursorPosY;
    private GizmoManager gizmoManager;
    /// <summary>
    /// Spawned in Start and kept disabled except while the right mouse button is held.
    /// </summary>
    private PointInfluencer higherPurposeInfluencer;

    // Use this for initialization
    void Start()
    {
        // A reference assigned in the inspector takes precedence; the scene is searched only when
        // the slot is empty.
        if (arcballRotator == null)
        {
            arcballRotator = FindObjectOfType<ArcballRotator>();
        }

        if (turntableRotator == null)
        {
            turntableRotator = FindObjectOfType<TurntableRotator>();
        }

        // Either rotator alone is enough: every zoom and drag call below checks each one
        // separately, and both receive the input when both exist.
        if (arcballRotator == null && turntableRotator == null)
        {
            Debug.Log("ControlCenter, Start(): Found neither ArcballRotator nor TurntableRotator!");
        }

        if (swarmManager == null)
        {
            swarmManager = SwarmManager.Instance;
        }

        if (swarmManager == null)
        {
            Debug.Log("ControlCenter, Start(): Found no SwarmManager!");
        }

        gizmoManager = GizmoManager.Instance;

        // Spawned at the origin and disabled at once, so it has no effect until OnRightMouseButton
        // moves and enables it.
        higherPurposeInfluencer = EnvironmentManager.Instance.SpawnPointInfluencer("HigherPurpose", Vector3.zero);
        higherPurposeInfluencer.enabled = false;

        updateInfoField();
    }

    protected void OnLeftMouseButtonDown()
    {
        leftMouseButtonDown = true;
    }

    protected void OnRightMouseButtonDown()
    {
        rightMouseButtonDown = true;
    }

    protected void OnLeftMouseButton()
    {

    }

    /// <summary>
    /// Runs every frame the right button is held. When the cursor ray hits a collider the
    /// influencer sits at the hit point; otherwise it goes on the ray at the point closest to the
    /// swarms' center.
    /// </summary>
    protected void OnRightMouseButton()
    {
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        bool belongsToEnvironment = Physics.Raycast(ray, out RaycastHit hit, Mathf.Infinity);
        if (belongsToEnvironment) 
        {
            higherPurposeInfluencer.transform.position = hit.point;
            higherPurposeInfluencer.enabled = true;
        }
        else 
        {
            Vector3 centerOfSwarms = swarmManager.CenterOfSwarms();
            // Projection of the center onto the ray's line, valid because the ray's direction is
            // unit length: with origin (0,0,0), direction (0,0,1) and center (2,0,5) the dot
            // product is 5, giving (0,0,5).
            Vector3 projectionOntoRay = ray.origin + ray.direction * Vector3.Dot(ray.direction, centerOfSwarms-ray.origin);
            higherPurposeInfluencer.transform.position = projectionOntoRay;
            higherPurposeInfluencer.enabled = true;
        }        
    }

    protected void OnLeftMouseButtonUp()
    {
        leftMouseButtonDown = false;
    }

    protected void OnRightMouseButtonUp()
    {
        rightMouseButtonDown = false;
        // Disabling here ends the influence on release; the influencer keeps its last position
        // until the next hold moves it.
        higherPurposeInfluencer.enabled = false;
    }

    protected void OnMouseScroll()
    {
        Vector2 mouseScroll = Input.mouseScrollDelta;
        // Scrolling up gives x 0 and y 1, so zoomVal is -1 and each rotator gets Zoom(-2): the
        // same sign the plus key sends, at twice its step.
        float zoomVal = (mouseScroll.x - mouseScroll.y);

        if (arcballRotator)
        {
            arcballRotator.Zoom(zoomVal * 2.0f);
        }
        if (turntableRotator)
        {
            turntableRotator.Zoom(zoomVal * 2.0f);
        }
    }

    protected void OnMouseMove()
    {
        Vector3 mousePos = Input.mousePosition;

        // RelayInput sets the flag before it calls OnMouseMove in the same frame, so a drag begins
        // on the press frame.
        if (leftMouseButtonDown)
        {
            if (arcballRotator)
            {
                arcballRotator.ArcballShift(mousePos.x, mousePos.y, lastCursorPosX, lastCursorPosY);
            }
            if (turntableRotator)
            {
                turntableRotator.TurntableShift(mousePos.x, mousePos.y, lastCursorPosX, lastCursorPosY);
            }
        }

        // Stored on every move, even with no button down, so the first drag step measures from the
        // true previous cursor position and not from where an earlier drag ended.
        lastCursorPosX = mousePos.x;
        lastCursorPosY = mousePos.y;
    }

    protected void OnKeyUp1()
    {
        string type = SwarmManager.GizmoDrawGroup_SwarmMembers;
        // Flips the group's current value, so each release of the key toggles it on or off; keys 2
        // to 4 do the same for their own groups.
        gizmoManager.EnableDrawGroup(type, !gizmoManager.DrawGroupValue(type));
    }

    protected void OnKeyUp2()
    {
        string type = SwarmManager.GizmoDrawGroup_InfluenceLines;
        gizmoManager.EnableDrawGroup(type, !gizmoManager.DrawGroupValue(type));
    }

    protected void OnKeyUp3()
    {
        string type = SwarmManager.GizmoDrawGroup_InfluenceVector;
        gizmoManager.EnableDrawGroup(type, !gizmoManager.DrawGroupValue(type));
    }

    protected void OnKeyUp4()
    {
        string type = SwarmManager.GizmoDrawGroup_EnvironmentInfluencers;
        gizmoManager.EnableDrawGroup(type, !gizmoManager.DrawGroupValue(type));
    }

    protected void OnKeyUp5()
    {

    }

    protected void OnKeyUp6()
    {

    }

    protected void OnKeyUp7()
    {

    }

    protected void OnKeyUp8()
    {

    }

    protected void OnKeyUp9()
    {

    }

    protected void OnKeyArrowUp()
    {

    }

    protected void OnKeyArrowDown()
    {

    }

    protected void OnKeyArrowLeft()
    {

    }

    protected void OnKeyArrowRight()
    {

    }

    protected void OnKeySpaceUp()
    {
        // Space is acted on at key release, so one press toggles the freeze exactly once.
        swarmManager.TimeFreeze = !swarmManager.TimeFreeze;
    }

    protected void OnKeyComma()
    {

    }

    protected void OnKeyPeriod()
    {

    }

    /// <summary>
    /// Polled with GetKey, so the zoom steps by -1 on every frame the key is held; OnKeyMinus steps
    /// by +1 in the same way.
    /// </summary>
    protected void OnKeyPlus()
    {
        if (arcballRotator)
        {
            arcballRotator.Zoom(-1.0f);
        }
        if (turntableRotator)
        {
            turntableRotator.Zoom(-1.0f);
        }
    }

    protected void OnKeyMinus()
    {
        if (arcballRotator)
        {
            arcballRotator.Zoom(1.0f);
        }
        if (turntableRotator)
        {
            turntableRotator.Zoom(1.0f);
        }
    }

    protected void OnKeyEscape()
    {
        // Escape is polled with GetKey, so this call repeats on every frame the key is down.
        LiquidSwarmApplication.Instance.StopScenario();
    }

    protected void updateInfoField()
    {
        // With no running scenario the method returns early and the field keeps whatever text it
        // had.
        if (swarmManager.RunningScenario == null) 
        {
            return;
        }

        string text = string.Empty;
        text += "~ Liquid Swarm ~\r\n";
        text += "\r\n";
        text += "Swarms: " + swarmManager.Swarms.Count + "\r\n";
        text += "SwarmMembers: " + swarmManager.TotalSwarmMembers() + "\r\n";
        // The smoothed frame time is inverted and truncated: 0.016 s gives 62.5, shown as 62.
        text += "Frames per second: " + (int)(1.0f / Time.smoothDeltaTime) + "\r\n";
        text += "\r\n";
        // These lines read the same draw-group values that the number keys toggle, so each flip
        // shows up here in the frame it happens.
        text += "Show Swarm Members: " + GizmoManager.Instance.DrawGroupValue(SwarmManager.GizmoDrawGroup_SwarmMembers) + "\r\n";
        text += "Show Influence Lines: " + GizmoManager.Instance.DrawGroupValue(SwarmManager.GizmoDrawGroup_InfluenceLines) + "\r\n";
        text += "Show Influence Vector: " + GizmoManager.Instance.DrawGroupValue(SwarmManager.GizmoDrawGroup_InfluenceVector) + "\r\n";
        text += "Show World Boundaries: " + GizmoManager.Instance.DrawGroupValue(SwarmManager.GizmoDrawGroup_EnvironmentInfluencers) + "\r\n";
        infoField.text = text;
    }

    // Update is called once per frame
    void Update()
    {
        // Input is handled first so that the info text reflects toggles made in this frame.
        RelayInput();
        updateInfoField();
    }

    void RelayInput()
    {
        // Press, hold and release are checked in that order, so on a press frame the down handler
        // runs before the held handler and a right click places the influencer at once.
        if (Input.GetMouseButtonDown(0))
        {
            OnLeftMouseButtonDown();
        }
        if (Input.GetMouseButtonDown(1))
        {
            OnRightMouseButtonDown();
        }

        if (Input.GetMouseButton(0))
        {
            OnLeftMouseButton();
        }
        if (Input.GetMouseButton(1))
        {
            OnRightMouseButton();
        }

        if (Input.GetMouseButtonUp(0))
        {
            OnLeftMouseButtonUp();
        }
        if (Input.GetMouseButtonUp(1))
        {
            OnRightMouseButtonUp();
        }

        if (Input.GetAxis("Mouse ScrollWheel") != 0)
        {
            OnMouseScroll();
        }

        if (Input.GetAxis("Mouse X") != 0 || Input.GetAxis("Mouse Y") != 0)
        {
            OnMouseMove();
        }

        // Digit keys fire on release, once per press; the arrow, comma, period, plus, minus and
        // Escape checks below use GetKey and fire on every frame the key is held.
        if (Input.GetKeyUp("1"))
        {
            OnKeyUp1();
        }
        if (Input.GetKeyUp("2"))
        {
            OnKeyUp2();
        }
        if (Input.GetKeyUp("3"))
        {
            OnKeyUp3();
        }
        if (Input.GetKeyUp("4"))
        {
            OnKeyUp4();
        }
        if (Input.GetKeyUp("5"))
        {
            OnKeyUp5();
        }
        if (Input.GetKeyUp("6"))
        {
            OnKeyUp6();
        }
        if (Input.GetKeyUp("7"))
        {
            OnKeyUp7();
        }
        if (Input.GetKeyUp("8"))
        {
            OnKeyUp8();
        }
        if (Input.GetKeyUp("9"))
        {
            OnKeyUp9();
        }

        if (Input.GetKey("up"))
        {
            OnKeyArrowUp();
        }
        if (Input.GetKey("down"))
        {
            OnKeyArrowDown();
        }
        if (Input.GetKey("left"))
        {
            OnKeyArrowLeft();
        }
        if (Input.GetKey("right"))
        {
            OnKeyArrowRight();
        }

        if (Input.GetKeyUp(KeyCode.Space))
        {
            OnKeySpaceUp();
        }

        if (Input.GetKey(KeyCode.Comma))
        {
            OnKeyComma();
        }
        if (Input.GetKey(KeyCode.Period))
        {
            OnKeyPeriod();
        }
        // Equals is accepted as a third trigger for the plus action, next to Plus and KeypadPlus.
        if (Input.GetKey(KeyCode.Plus) || Input.GetKey(KeyCode.KeypadPlus) || Input.GetKey(KeyCode.Equals))
        {
            OnKeyPlus();
        }
        if (Input.GetKey(KeyCode.Minus) || Input.GetKey(KeyCode.KeypadMinus))
        {
            OnKeyMinus();
        }

        if (Input.GetKey(KeyCode.Escape))
        {
            OnKeyEscape();
        }
    }
}
