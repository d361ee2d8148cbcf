/*
 * Runs a production building that works only between its workplace's work-started and work-stopped
 * events. Batches dropped at its drop point are queued; while working, each batch takes one work
 * cycle and is paid out with its bonus-sprite amount scaled by building level. A separate bonus
 * cycle pays a fixed amount of the bonus resource each period while working. The buff doubles the
 * speed of both timers, and blocking freezes them and disables interaction.
 */
using System.Collections.Generic;
using Interactable;
using UnityEngine;
using UnityEngine.Events;

namespace game
{
    public class YankeeBuilding : MonoBehaviour
    {
        public Sprite BonusResourceSprite;
        public float WorkCycleLength = 5f;
        public float BonusCycleLength;
        public int BonusResourcesCount;

        [SerializeField] private BuildingWorkerController _workplace;
        [SerializeField] private InteractableObject _buildingIO;
        [SerializeField] private GameObject BuffIcon;
        [SerializeField] private GameObject BuffParticles;

        /// <summary>
        /// Dropped batches, processed one per work cycle in arrival order.
        /// </summary>
        private readonly Queue<ResourceList> _bonusResourcesQueue = new Queue<ResourceList>();
        private int _buildingLevel = 1;
        private float _workCyclePassedTime;
        private CProgressBar _timebar;
        private InteractableObject _workplaceIO;

        private float _bonusCycleTimePassed;

        public bool IsBlocked { get; private set; }
        /// <summary>
        /// Level 1 gives 1.5 and level 2 gives 2.0; each LevelUp adds 0.5.
        /// </summary>
        private float BonusResCoeff => 1f + 0.5f * _buildingLevel;
        /// <summary>
        /// Multiplies elapsed time, so a value of 2 halves the real time of both cycles.
        /// </summary>
        private float WorkCycleBonusK { get; set; } = 1f;
        
        public ResourcesDropPoint ResourcesDropPoint { get; private set; }

        private bool IsWorking { get; set; } = false;
        
        public void BlockBuilding()
        {
            // Cancels running interactions before disabling them. Update returns early while
            // blocked, so both timers keep their progress until FreeBuilding.
            _workplaceIO.CancelInteraction();
            _buildingIO.CancelInteraction();
            _buildingIO.DisableInteracation();
            _workplaceIO.DisableInteracation();
            IsBlocked = true;
        }

        public void FreeBuilding()
        {
            _buildingIO.EnableInteracation();
            _workplaceIO.EnableInteracation();
            IsBlocked = false;
        }
        
        public void LevelUp()
        {
            _buildingLevel++;
        }

        public void EnableWorkCycleLengthBuff()
        {
            WorkCycleBonusK = 2f;
            BuffIcon.SetActive(true);
            BuffParticles.SetActive(true);
        }
        
        public void DisableWorkCycleLengthBuff()
        {
            WorkCycleBonusK = 1f;
            BuffIcon.SetActive(false);
            BuffParticles.SetActive(false);
        }

        public bool CanTakeResources(ResourceList resourceList)
        {
            // Accepts only batches with an entry for the bonus sprite, and only while the
            // workplace is working.
            return IsWorking && resourceList.ContainsKey(BonusResourceSprite);
        }

        private void Awake()
        {
            _workplaceIO = _workplace.gameObject.GetComponent<InteractableObject>();
            // The drop point sits at the road point of the parent's InteractableObject, with
            // AddResourcesOnDrop turned off. Dropped batches reach the queue through
            // OnResourcesDropped.
            ResourcesDropPoint = new ResourcesDropPoint(transform.parent.gameObject.GetComponent<InteractableObject>().RoadPoint)
            {
                AddResourcesOnDrop = false
            };
            ResourcesDropPoint.OnResourcesDropped.AddListener(OnResourcesDropped);
            _timebar = GetComponentInChildren<CProgressBar>();
            // The bar stays hidden until a queued batch is being processed.
            _timebar.gameObject.SetActive(false);
            
            _workplace.OnBuildingWorkStarted.AddListener(() => IsWorking = true);
            _workplace.OnBuildingWorkStopped.AddListener(() => IsWorking = false);
        }

        private void Update()
        {
            if (IsBlocked)
            {
                return;
            }

            // Work-cycle progress advances only while a batch is waiting; the bar shows elapsed
            // time as a fraction of WorkCycleLength.
            if (IsWorking && _bonusResourcesQueue.Count > 0)
            {
                _workCyclePassedTime += Time.deltaTime * WorkCycleBonusK;
                _timebar.gameObject.SetActive(true);
                _timebar.FillPercentAmount(_workCyclePassedTime / WorkCycleLength);
                if (_workCyclePassedTime >= WorkCycleLength)
                {
                    var bonusResList = _bonusResourcesQueue.Dequeue();
                    // Example: 4 of the bonus sprite at level 1 becomes RoundToInt(4 × 1.5) = 6.
                    // Other entries in the batch are paid out unchanged.
                    bonusResList[BonusResourceSprite] = Mathf.RoundToInt(bonusResList[BonusResourceSprite] * BonusResCoeff);
                    CLevelController.Instance.AddResources(bonusResList, ResourcesDropPoint.Point.Position);
                    // Time beyond WorkCycleLength is not carried into the next batch.
                    _workCyclePassedTime = 0f;
                    _timebar.gameObject.SetActive(false);
                }
            }

            if (IsWorking)
            {
                // Example: with BonusCycleLength 10 and the buff on, a payout comes every 5
                // seconds of game time.
                _bonusCycleTimePassed += Time.deltaTime * WorkCycleBonusK;
                if (_bonusCycleTimePassed >= BonusCycleLength)
                {
                    _bonusCycleTimePassed = 0f;
                    var bonusResList = new ResourceList();
                    bonusResList.AddResource(BonusResourceSprite, BonusResourcesCount);
                    CLevelController.Instance.AddResources(bonusResList, ResourcesDropPoint.Point.Position);
                }
            }
            else
            {
                // Stopping work discards partial bonus-cycle progress, while work-cycle progress
                // is kept.
                _bonusCycleTimePassed = 0f;
            }
        }
        
        private void OnResourcesDropped(ResourceList resList)
        {
            _bonusResourcesQueue.Enqueue(resList);
        }
    }
}
