/*
 * A popup that can be removed, with a callback run once it is gone.
 */
using System;
using UnityEngine;

namespace Pelnelin
{
    public class DalPopup : MonoBehaviour
    {
        public void Remove(Action callback) {
            Destroy(gameObject);
            if (callback != null) {
                callback();
            }
        }
    }
}
