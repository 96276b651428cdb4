/*
 * Drop-and-sink behaviour: each frame CheckAirdrops runs and the archer falls at a constant rate
 * until the CharacterController touches ground, then sinks steadily. The status never changes
 * itself.
 */
using UnityEngine;

namespace ArcherStatus
{
    public class MoveDownStatus : ArcherStatus
    {
        private bool isGrounded;
        public MoveDownStatus(Archer _archer) :
            base(_archer, ArcherStates.MoveDown)
        {
        }

        public override void Enter(object param)
        {
            isGrounded = false;		               
        }

        public override void Update()
        {
            Archer.CheckAirdrops();

            if (!isGrounded)            // 如果没有落地
            {
                // Moves along Vector3.up scaled by the base gravity value per second, a fixed rate
                // with no build-up, unlike the integrated falls.
                Archer.CharacterController.Move(Vector3.up * gravity * Time.deltaTime);

                // 判断是否与地面碰撞
                isGrounded = Archer.CharacterController.isGrounded;
            }
            else
            {
                Archer.transform.Translate(Vector3.down * Time.deltaTime);        // 下沉
            }
        }
    }
}
