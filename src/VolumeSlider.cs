using UnityEngine;


public class VolumeSlider : MonoBehaviour
{



    // Delegate function for later referencing
    public delegate void VolumeSetCallbackMethod(float volume);
    public event VolumeSetCallbackMethod VolumeSetCallback;



    public Camera MainCamera;
    public Transform Slider;

    public float Size;

    float volume;

    bool sliderActive = false;

    // Last point where the finger hit the slider
    Vector3 hitPos;



    void Start()
    {
        // Volume 0 to 1 maps to knob local x = volume - 0.5. It is clamped to ±0.4375, so a volume
        // of 1 puts the knob at 0.4375.
        volume = (PlayerPrefs.GetFloat("SoundVolumeValue", 1f));

        Vector3 pos = Slider.transform.localPosition;
        pos.x = (volume - .5f);

        float bounds = 0.4375f;

        if (pos.x < -bounds)
            pos.x = -bounds;

        if (pos.x > bounds)
            pos.x = bounds;

        Slider.transform.localPosition = pos;
    }

   void Update()
   {
        // Start listening to the event when the player is pressing on the screen

        if (Input.GetMouseButtonDown(0)) 
        {
           RaycastHit hit;
            if (Physics.Raycast(MainCamera.ScreenPointToRay(Input.mousePosition), out hit)) 
            {
                
               VolumeSlider hitSlider = hit.collider.GetComponent<VolumeSlider>();

                // A drag starts only when the press hits this slider's own collider.
                if(hitSlider == this)
                {
                   sliderActive = true;
                   hitPos = hit.point;
                }
            }
        }


        // When the player lifts his finger, we want its movements to stop
        // as well as call the callbacks registered

        if(Input.GetMouseButtonUp(0))
        {
            // Fires on every release, even without a drag on this slider, passing the last
            // computed volume.
            sliderActive = false;

            if (VolumeSetCallback != null)
                VolumeSetCallback(volume);
        }

        // If we are still 'dragging' the slider, we want to move the slider

        if (sliderActive)
        {
           RaycastHit hit;
            if (Physics.Raycast(MainCamera.ScreenPointToRay(Input.mousePosition), out hit)) 
            {
               VolumeSlider hitSlider = hit.collider.GetComponent<VolumeSlider>();

                Vector3 pos = Slider.transform.localPosition;
               // The knob moves only while the ray still hits this slider, so moving off the track
               // leaves it in place.
               if(hitSlider == this)
                {
                     Vector3 delta = hit.point - transform.position;
                     // A hit Size world units from the centre maps to ±0.5. For example, with Size
                     // 2 a hit 1 unit right gives x = 0.25 and volume 0.75.
                     pos.x = delta.x / (Size * 2);
                     volume = (pos.x + .5f);

                     float bounds = 0.4375f;

                     // The knob stops at ±0.4375, but volume snaps to 0 or 1 there, so both ends
                     // are reachable.
                     if (pos.x < -bounds)
                   {
                        pos.x = -bounds;
                        volume = 0;
                   }

                     if (pos.x > bounds)
                   {
                        pos.x = bounds;
                        volume = 1;
                   }

                    Slider.transform.localPosition = pos;
                }

            }
        }
    }
}
