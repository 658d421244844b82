/*
 * A 3D-styled UI button that finds its click handler by name: a GameObject named Play looks up a
 * public OnPlayClick method on GUIManager3D. Pointer down tints and shrinks the mesh, and a drag
 * of Sensitivity pixels or more restores it. Pointer up within Sensitivity of the press point
 * invokes the handler on the GUI manager, then the normal look is restored.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Reflection;
using UnityEngine.Events;

[RequireComponent(typeof(EventTrigger))]
[RequireComponent(typeof(Image))]
public class Button : MonoBehaviour
{

    public MeshRenderer mesh;
    public Color pushedColor = Color.white;

    public float Sensitivity = 5f;

    Color lastColor;

    static readonly string prefix = "On";
    static readonly string suffix = "Click";

    Vector2 MousePos;

    MethodInfo method;
    Vector3 lastPos;

    void Awake()
    {
        string methodString = prefix + transform.gameObject.name + suffix;
        // GetMethod with only a name finds public methods. If none matches, method stays null and
        // a click logs an error instead.
        method = typeof(GUIManager3D).GetMethod(methodString);

        EventTrigger trigger = GetComponent<EventTrigger>();
        EventTrigger.Entry entry = new EventTrigger.Entry();
        entry.eventID = EventTriggerType.PointerDown;
        // Listeners for pointer down, pointer up and drag are added in code to the required
        // EventTrigger.
        entry.callback.AddListener((data) => { OnPointerDown((PointerEventData)data); });
        trigger.triggers.Add(entry);

        EventTrigger.Entry entry1 = new EventTrigger.Entry();
        entry1.eventID = EventTriggerType.PointerUp;
        entry1.callback.AddListener((data) => { OnPointerUp((PointerEventData)data); });
        trigger.triggers.Add(entry1);

        EventTrigger.Entry entry2 = new EventTrigger.Entry();
        entry2.eventID = EventTriggerType.Drag;
        entry2.callback.AddListener((data) => { OnPointerDrag((PointerEventData)data); });
        trigger.triggers.Add(entry2);

    }

    void OnEnable()
    {
        // The normal colour is captured on each enable so a press can return to it.
        lastColor = mesh.material.color;
    }

    public void OnPointerDrag(PointerEventData data)
    {
        // Moving 5 pixels or more from the press point, with the default Sensitivity, cancels the
        // pressed look. Whether a click happens is still decided on pointer up.
        if ((Input.mousePosition - lastPos).magnitude >= Sensitivity) {
            mesh.material.color = lastColor;
            mesh.transform.localScale = Vector3.one;
        }
        
    }
    public void OnPointerDown (PointerEventData data)
    {
        lastPos = Input.mousePosition;
        mesh.material.color = pushedColor;
        mesh.transform.localScale = Vector3.one* 0.96f;
    }
    public void OnPointerUp(PointerEventData data)
    {
        // A release exactly Sensitivity away still counts as a click, although on drag that
        // distance already resets the look.
        if ((Input.mousePosition - lastPos).magnitude <= Sensitivity)
        {
            if (method != null)
            {
                method.Invoke(SuperManager.Instance.GUIManager,new object[] { });

            }
            else
            {
                Debug.LogError(gameObject.name + "Click Is Not Implemented");
            }

        }
        mesh.material.color = lastColor;
        mesh.transform.localScale = Vector3.one;
    }
}
