/*
 * Listens to the health-changed event and logs a game-over message whenever honeycomb health is at
 * or below zero. The parameterless handler ignores the event value and reads the variable instead.
 */
using UnityAtoms.BaseAtoms;
using UnityEngine;


    public class Honeycomb : MonoBehaviour
    {
        public IntVariable HoneyMoney;
        public IntVariable HoneycombHealth;
        public IntEvent HealthChangedEvent;

        void Start()
        { 
            HealthChangedEvent.Register(CheckHealth);
        }

        void OnDestroy()
        {
            HealthChangedEvent.Unregister(CheckHealth);
        }
        
        void CheckHealth()
        {
            if (HoneycombHealth.Value <= 0)
            {
                print("Game Over!");
            }
        }
    }
