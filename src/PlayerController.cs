/*
 * Gathers input into static flags each frame, first from the on-screen button states and then from
 * the arrow keys, which can only turn flags on. Either source therefore activates a direction.
 * ReadInput copies the flags as they stood after the latest Update.
 */
using Pelnelin;
using UnityEngine;

    public class PlayerController : MonoBehaviour {

        public struct PlayerInput {
            public bool moveLeft;
            public bool moveRight;
            public bool pull;
            public bool push;
        }


        public static PlayerInput ReadInput () {
            return new PlayerInput {
                moveLeft = PlayerController.moveLeft,
                moveRight = PlayerController.moveRight,
                pull = PlayerController.pull,
                push = PlayerController.push
            };
        }

        private static bool moveLeft;
        private static bool moveRight;
        private static bool pull;
        private static bool push;

        public ControllerButton leftButton;
        public ControllerButton rightButton;
        public ControllerButton pullButton;
        public ControllerButton pushButton;

        void Update () {

            moveLeft = leftButton.Down;
            moveRight = rightButton.Down;
            pull = pullButton.Down;
            push = pushButton.Down;

            Keyboard ();
        }

        /// <summary>
        /// Keys never clear a flag, because Update has already reset every flag from the button
        /// states.
        /// </summary>
        void Keyboard () {
            if (Input.GetKey (KeyCode.RightArrow)) {
                moveRight = true;
            }
            if (Input.GetKey (KeyCode.LeftArrow)) {
                moveLeft = true;
            }
            if (Input.GetKey (KeyCode.UpArrow)) {
                pull = true;
            }
            if (Input.GetKey (KeyCode.DownArrow)) {
                push = true;
            }
        }

    }
