/*
 * Base class for troll wizard states, plus the Create state. Each state keeps its wizard and a
 * state tag, and the base Update runs the wizard's airdrop check. CorrectPosition fills MoveVector
 * with a unit x direction for the wizard's side, a z step toward its PointZ lane, and gravity
 * while it is airborne. CreateStatus drops a newly made wizard until it lands and then switches it
 * to Walk.
 */
using UnityEngine;

namespace TrollWizardStatus
{
    public class TrollWizardStatus
    {
        private TrollWizard trollWizard;

        public Vector3 MoveVector;

        private TrollWizardStates states;

        public TrollWizardStates States { get { return states; } }

        public TrollWizardStatus(TrollWizard _trollWizard, TrollWizardStates _states)
        {
            this.trollWizard = _trollWizard;
            this.states = _states;
        }

        protected TrollWizard TrollWizard
        {
            get
            {
                return trollWizard;
            }
        }

        public virtual void Enter(object param)
        {

        }

        public virtual void Update()
        {
            TrollWizard.CheckAirdrops();
        }

        public void CorrectPosition()
        {
            TrollWizard.CorrectPosition();

            if (TrollWizard.mSide == Side.Player)
            {
                MoveVector = Vector3.right;
            }
            else if (TrollWizard.mSide == Side.Evil)
            {
                MoveVector = Vector3.left;
            }

            // Steps one unit toward PointZ. For example, z 2.5 with PointZ 2 gives -1, and z equal
            // to PointZ gives 0.
            int zValue = 0;
            if (TrollWizard.transform.position.z > TrollWizard.PointZ)
            {
                zValue = -1;
            }
            else if (TrollWizard.transform.position.z < TrollWizard.PointZ)
            {
                zValue = 1;
            }

            MoveVector = new Vector3(MoveVector.x, MoveVector.y, zValue);
            // On the ground, y stays at 0 from the left or right unit vector; in the air it takes
            // the wizard's Gravity value.
            if (!TrollWizard.CharacterController.isGrounded)
            {
                MoveVector = new Vector3(MoveVector.x, TrollWizard.Gravity, MoveVector.z);
            }
        }
    }

    public class CreateStatus: TrollWizardStatus
    {
        private bool isGrounded = false;

        public CreateStatus(TrollWizard _trollWizard) : base(_trollWizard, TrollWizardStates.Create)
        {
        }

        public override void Enter(object param)
        {
            TrollWizard.SkeletonAnimation.AnimationState.SetAnimation(0, TrollWizard.m_Idle, false);
            // Falls straight down at 100 units per second until grounded.
            MoveVector = new Vector3(0, -100, 0);
        }

        public override void Update()
        {

            if (!isGrounded)
            {
                TrollWizard.CharacterController.Move(MoveVector * Time.deltaTime);
                isGrounded = TrollWizard.CharacterController.isGrounded;
                // Walk is entered on the first grounded frame.
                if (isGrounded)
                {
                    TrollWizard.ChangeStatus(TrollWizardStates.Walk, null);
                }
            }
        }
    }
}
