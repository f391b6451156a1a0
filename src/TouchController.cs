/*
 * Turns the first touch or the left mouse button into begin, move and end events on scene objects
 * carrying a Touchable component, found by raycasting from the main camera through the pointer
 * position. Update polls input each frame, locks onto whichever device started the gesture, and
 * routes to three private handlers. The handlers share the pressed object and the last Touchable
 * hit, so a tap fires only when release lands on the pressed object. Public methods narrow the
 * raycast to one named layer or pause polling.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class TouchController : App.Manager<TouchController>
{


    /// <summary>
    /// Records which device owns the current gesture; None lets either device start one.
    /// </summary>
    enum InputMethod { None, Touch, Mouse }


    /// <summary>
    /// Last Touchable hit by any handler; it receives OnTouchEndNoHit when a release hits nothing.
    /// </summary>
    Touchable touchedObj;
    /// <summary>
    /// Object hit at press time, or null if the press hit no Touchable; compared on release to
    /// decide a tap.
    /// </summary>
    GameObject downTouchedObj;

    InputMethod inputMethod = InputMethod.None;

    public void Init()
    {

    }
    /// <summary>
    /// Last mouse position while the button is held; zero means no mouse drag is in progress, so
    /// the move check is skipped.
    /// </summary>
    Vector2 mousePos = Vector2.zero;
    /// <summary>
    /// Every layer except Unity's built-in Ignore Raycast layer.
    /// </summary>
    int layerMask = Physics.DefaultRaycastLayers;
    bool controllerEnabled = true;
    void Update()
    {
        if (!controllerEnabled){
            return;
        }

        // Only the first touch is read, and a touch gesture keeps mouse handling off until it
        // ends.
        if (inputMethod == InputMethod.None || inputMethod == InputMethod.Touch) {
            if (Input.touchCount > 0)
            {
                Touch touch = Input.GetTouch(0);

                switch (touch.phase)
                {
                    case TouchPhase.Began:
                        inputMethod = InputMethod.Touch;
                        _OnTouchBegin(touch.position);

                        break;

                    case TouchPhase.Moved:
                        _OnTouchMoved(touch.position, touch.deltaPosition);

                        break;

                    case TouchPhase.Ended:
                        inputMethod = InputMethod.None;
                        _OnTouchEnd(touch.position);
                        // Returning skips the mouse block for this frame.
                        return;

                }

            }
        }

        if (inputMethod == InputMethod.None || inputMethod == InputMethod.Mouse) {
            // Move events fire only when the pointer position changed since the last frame.
            if(Input.GetMouseButton(0) && mousePos != Vector2.zero){
                if (new Vector2(Input.mousePosition.x,Input.mousePosition.y) != mousePos) {
                    _OnTouchMoved(Input.mousePosition, mousePos - new Vector2(Input.mousePosition.x,Input.mousePosition.y));
                    mousePos = Input.mousePosition;
                }
            }
            if (Input.GetMouseButtonDown(0))
            {
                inputMethod = InputMethod.Mouse;
                _OnTouchBegin(Input.mousePosition);
                mousePos = Input.mousePosition;

            }
            else if (Input.GetMouseButtonUp(0))
            {
                inputMethod = InputMethod.None;
                _OnTouchEnd(Input.mousePosition);
                // Reset so the next frame does not treat the mouse as dragging.
                mousePos = Vector2.zero;
            }


        }


    }


    void _OnTouchBegin(Vector2 fingerPos)
    {
        // Cleared first so a press on empty space cannot later match as a tap.
        downTouchedObj = null;

        Ray ray = Camera.main.ScreenPointToRay(fingerPos);
        RaycastHit hit;


        if (Physics.Raycast(ray, out hit, Screen.width, layerMask))
        {
            Touchable t = hit.collider.gameObject.GetComponent<Touchable>();
            if (t != null)
            {
                downTouchedObj = hit.collider.gameObject;
                touchedObj = t;
                t.OnTouchBegin();
            }

        }
    }
    void _OnTouchEnd(Vector2 fingerPos)
    {

        Ray ray = Camera.main.ScreenPointToRay(fingerPos);
        RaycastHit hit;


        if (Physics.Raycast(ray, out hit, Screen.width, layerMask))
        {
            Touchable t = hit.collider.gameObject.GetComponent<Touchable>();

            if (t != null)
            {
                touchedObj =t;
                // A press on one Touchable and release on another gives only OnTouchEnd, with no
                // OnTap.
                if (downTouchedObj ==  hit.collider.gameObject)
                {
                    
                    t.OnTap();
                }

                t.OnTouchEnd();

            }

        }
        else 
        {
            if (touchedObj != null){

                touchedObj.OnTouchEndNoHit();

            }
        }

    }
    void _OnTouchMoved(Vector2 fingerPos, Vector2 delta)
    {


        Ray ray = Camera.main.ScreenPointToRay(fingerPos);
        RaycastHit hit;


        if (Physics.Raycast(ray, out hit, Screen.width, layerMask))
        {
            Touchable t = hit.collider.gameObject.GetComponent<Touchable>();

            if (t != null)
            {
                touchedObj = t;
                t.OnTouchMoved();

            }

        }

    }


    public void enableDefaultLayer(){
        layerMask = Physics.DefaultRaycastLayers;

    }

    public void enableLayerOnly(string layername){
        // Builds a mask holding only that layer's bit, e.g. layer 8 gives 256.
        layerMask = (1 << LayerMask.NameToLayer(layername));
    }

    public void disable(){
        // While disabled, Update returns early, so an ongoing gesture receives no events.
        controllerEnabled = false;
    }
    public void enable(){
        controllerEnabled = true;
    }
}
