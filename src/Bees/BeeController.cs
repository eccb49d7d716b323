/*
 * Drives one bee from an Animator state machine: each frame Update reads the current state on
 * layer 0 and runs the matching handler. The handlers report back by setting the foundEnemy,
 * reachedEnemy and reachedHome parameters. Targets arrive from the owning FlowerTower through
 * AttackTarget, and the tower also sets homePosition, yOffset and attack when it spawns the bee.
 * Damage goes through the target's EnemyController, and a kill is reported back to the tower,
 * which then retargets every bee.
 */
using UnityAtoms.BaseAtoms;
using UnityEngine;

namespace Bees
{
    public class BeeController : MonoBehaviour
    {
        /// <summary>
        /// Units per second; every move scales it by Time.deltaTime, so at 60 frames per second a
        /// bee covers about 83 units per frame.
        /// </summary>
        public float speed = 5000f;
        /// <summary>
        /// Reach is measured from the bee to the target position plus yOffset, not to the target
        /// itself.
        /// </summary>
        public float attackRange = 500f;
        public Animator stateMachine;
        public FlowerTower flowerTower;
        /// <summary>
        /// Parameter and state name hashes are computed once; the state hashes are compared against
        /// the shortNameHash of the current animator state.
        /// </summary>
        private readonly static int foundEnemy = Animator.StringToHash("foundEnemy");
        private readonly static int reachedEnemy = Animator.StringToHash("reachedEnemy");
        private readonly static int reachedHome = Animator.StringToHash("reachedHome");
        private readonly static int idleState = Animator.StringToHash("Idle");
        private readonly static int attackState = Animator.StringToHash("Attack");
        private readonly static int flyingState = Animator.StringToHash("Flying");
        private readonly static int returningState = Animator.StringToHash("Returning");
        private GameObject _attackTarget;
        public int attack;
        private const float attackCooldownTime = 1.0f;
        /// <summary>
        /// Counts down in Update and may end slightly below zero; Attack treats any value at or
        /// below zero as ready.
        /// </summary>
        private float attackTimer;
        public float homeRadius = 100f;
        public Vector3 homePosition = new Vector3(0f, 4000f, 0f);
        public Vector3 yOffset = new Vector3(0f, 4000f, 0f);
        public GameObject AttackTarget
        {
            get => _attackTarget;

            set
            {
                _attackTarget = value;
                // Unity's object truth test treats a destroyed object as missing, so assigning an
                // already destroyed enemy also clears foundEnemy.
                if (_attackTarget)
                {
                    stateMachine.SetBool(foundEnemy, true);
                }
                else
                {
                    stateMachine.SetBool(foundEnemy, false);
                }
            }
        }
        public FloatReference degreesPerSecond;

        public void Update()
        {
            // Get current animator state
            var currentState = stateMachine.GetCurrentAnimatorStateInfo(0).shortNameHash;
            
            // Update attackTimer
            if (attackTimer > 0)
            {
                attackTimer -= Time.deltaTime;
            }

            // Go to appropriate state
            if (currentState == idleState)
            {
                // Only one handler runs per frame, and in any state other than these four the bee
                // does nothing.
                Idle();
                return;

            } else if (currentState == flyingState)
            {
                Flying();
                return;
                
            } else if (currentState == attackState)
            {
                Attack();
                return;
                
            } else if (currentState == returningState)
            {
                Returning();
                return;
            }
        }

        void Idle()
        {
            transform.Rotate(Vector3.forward * degreesPerSecond.Value * Time.deltaTime);
        }

        void Attack()
        {
            // Move towards enemy
            if (_attackTarget)
            {
                transform.position = Vector3.MoveTowards(transform.position, _attackTarget.transform.position + yOffset,
                    speed * Time.deltaTime);

                // Attack
                if (attackTimer <= 0 && CheckIfReached())
                {
                    transform.LookAt(_attackTarget.transform);
                    // Needs an EnemyController on the target; hits come at most once per
                    // attackCooldownTime seconds and only within attackRange, so a bee retargeted
                    // while attacking flies to its new target first.
                    var attacked = _attackTarget.GetComponent<EnemyController>().TakeDamage(attack);
                    // TakeDamage also returns true for an enemy already at zero health, so a
                    // second bee hitting a dying enemy still drops it from the tower's list.
                    if (attacked)
                    {
                        // RemoveEnemy retargets every bee of this tower, including this one.
                        flowerTower.RemoveEnemy(_attackTarget);
                        stateMachine.SetBool(reachedEnemy, false);
                    }
                    // The cooldown restarts after every hit, whether or not it killed.
                    attackTimer = attackCooldownTime;
                }
            }
        }
        
        void Flying()
        {
            if (_attackTarget)
            {
                transform.LookAt(_attackTarget.transform);
                transform.position = Vector3.MoveTowards(transform.position, _attackTarget.transform.position + yOffset,
                    speed * Time.deltaTime);
            
                // The result is not used here; the call matters because it sets reachedEnemy.
                CheckIfReached();
                return;
            }
            else
            {
                print("ERROR! I am flying even tho I don't have an attack target!!!");
                stateMachine.SetBool(foundEnemy, false);
            }
            
        }

        bool CheckIfReached()
        {
            // Example: with the tower-set yOffset (0, 500, 0) and attackRange 500, a target at the
            // origin counts as reached from (0, 900, 0), which is 400 away.
            if (Vector3.Distance(transform.position, _attackTarget.transform.position + yOffset) <= attackRange)
            {
                stateMachine.SetBool(reachedEnemy, true);
                return true;
            }
            else
            {
                stateMachine.SetBool(reachedEnemy, false);  
                return false;
            }
        }

        void Returning()
        { 
            // homePosition is the bee's spawn point as set by FlowerTower, and reachedHome is
            // written every frame in both branches.
            if (Vector3.Distance(transform.position, homePosition) > homeRadius)
            {
                transform.LookAt(flowerTower.transform);
                stateMachine.SetBool(reachedHome, false);
                transform.position = Vector3.MoveTowards(transform.position, homePosition, speed * Time.deltaTime);
            }
            else
            {
                stateMachine.SetBool(reachedHome, true);
            }
        }
    }
}
