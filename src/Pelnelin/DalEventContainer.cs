/*
 * Keeps a lazily created component that lasts across scene loads, and a yield instruction that
 * makes a coroutine wait until every routine added to it has finished, by counting the routines
 * still running on the given owner.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Pelnelin
{

    public class DalEventContainer : MonoBehaviour
    {

        private static DalEventContainer instance;

        public static DalEventContainer Instance
        {
            get
            {
                if (instance == null)
                {
                    // The first access creates a new GameObject carrying the component, and Awake
                    // then keeps it across scene loads.
                    instance = new GameObject("DalEventContainer").AddComponent<DalEventContainer>();
                }
                return instance;
            }
        }

        void Awake()
        {
            DontDestroyOnLoad(gameObject);
        }
    }

    public class WaitAll : CustomYieldInstruction
    {
        int counter = 0;
        MonoBehaviour owner;

        public WaitAll(MonoBehaviour owner)
        {
            this.owner = owner;
        }

        public WaitAll Add(IEnumerator routine)
        {
            owner.StartCoroutine(Track(routine));
            return this;
        }

        private IEnumerator Track(IEnumerator routine)
        {
            // StartCoroutine runs Track up to its first yield at once, so the count rises before
            // Add returns; if nothing was added, keepWaiting is false from the start.
            counter++;
            yield return routine;
            counter--;
        }


        public override bool keepWaiting
        {
            get
            {
                return counter > 0;
            }
        }
    }


}
