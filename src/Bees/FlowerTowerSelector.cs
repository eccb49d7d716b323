/*
 * On each left click, casts a ray from the mouse's world point along the camera's forward
 * direction. On a hit it stores the hit object's FlowerTower in the shared selection variable and
 * plays the click sound.
 */
using UnityAtoms.BaseAtoms;
using UnityEngine;
using UnityEngine.Serialization;

namespace Bees
{
    public class FlowerTowerSelector : MonoBehaviour
    {
        public Camera camera;

        public FlowerTowerVariable currentSelection;
        private AudioSource buttonClickSound;
        private void Start()
        {
            buttonClickSound = gameObject.GetComponent<AudioSource>();
        }

        private void Update()
        {
            if (Input.GetMouseButtonDown(0))
            {
                var mousePosition = Input.mousePosition;

                // The mask 1 << 8 restricts hits to layer 8, and trigger colliders are included.
                if (Physics.Raycast(camera.ScreenToWorldPoint(mousePosition), camera.transform.forward, out var hit,
                        camera.farClipPlane, 1 << 8,
                        QueryTriggerInteraction.Collide))
                {
                    // A hit object without a FlowerTower stores null in the selection.
                    var flowerTower = hit.transform.GetComponent<FlowerTower>();
                    
                    currentSelection.Value = flowerTower;
                    print(buttonClickSound); //this is supposed to be an object
                    buttonClickSound.Play();
                }
            }
        }
    }
}
