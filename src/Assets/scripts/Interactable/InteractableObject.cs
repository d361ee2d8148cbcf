/*
 * Makes a scene object something workers can be sent to. A left click, if allowed, pays the
 * current state's price, marks the object as a work target, runs the added handlers and registers
 * it with the unit controller as a worker target. CancelInteraction undoes this, refunding a price
 * still held and clearing the object from every AbstractWorker. Other components plug in through
 * the public delegate lists. Every instance sits in a static registry that CWaypoints reads to
 * find dangerous road points.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using game;
using UnityEngine;

namespace Interactable
{
    [RequireComponent(typeof(StateController))]
    [RequireComponent(typeof(MouseEvents))]
    public class InteractableObject : MonoBehaviour, IWorkerTarget
    {
        /// <summary>
        /// Holds every instance from Awake to OnDestroy, inactive ones included; All drops
        /// destroyed and disabled entries on each read.
        /// </summary>
        private static readonly List<InteractableObject> Registry = new List<InteractableObject>();

        [SerializeField] private E_PEOPLE_TYPE _requiredWorkerType;
        [SerializeField] private string _tag;
        [SerializeField] private int _dangerWeight;
        [SerializeField] private Transform _workPoint;
        [SerializeField] private Transform _lookAt;

        private Point _roadPoint;
        private Vector3 _roadPointFrom;
        private WorkerController _workerController;
        private ResourceList _paidPrice;
        private StateTransition _timeTransition;

        public static IEnumerable<InteractableObject> All => Registry.Where(io => io && io.isActiveAndEnabled);

        public StateController StatesApi { get; private set; }
        public StateData CurrentStateData => StatesApi.CurrentStateData;
        public MouseEvents MouseEvents { get; private set; }
        public MainImage MainImage => GetComponentInChildren<MainImage>(true);
        public E_PEOPLE_TYPE RequiredWorkerType => _requiredWorkerType;
        public string Tag => _tag;
        public Vector3 OffsetPoint => _workPoint != null ? _workPoint.position : RoadPoint.Position;
        public Vector3 LookDirection => _lookAt != null ? _lookAt.position : transform.position;

        public List<Action> HandleInteractionDelegates { get; } = new List<Action>();
        public List<Action> CancelInteractionDelegates { get; } = new List<Action>();
        public List<Action<IWorker>> WorkerArrivedDelegates { get; } = new List<Action<IWorker>>();
        public List<Func<bool>> InteractionAllowedChecks { get; } = new List<Func<bool>>();
        public List<Action<BubbleInfo>> CollectBubbleInfoDelegates { get; } = new List<Action<BubbleInfo>>();

        /// <summary>
        /// The nearest waypoint to the work point, or to the object's position without one. It is
        /// searched again when that position moved, when the cached point left the waypoint list,
        /// or when there is no CWaypoints, and it is null in that last case.
        /// </summary>
        public Point RoadPoint
        {
            get
            {
                var from = _workPoint != null ? _workPoint.position : transform.position;
                if (_roadPoint == null || from != _roadPointFrom || CWaypoints.Instance == null ||
                    !CWaypoints.Instance.Points.Contains(_roadPoint))
                {
                    _roadPointFrom = from;
                    _roadPoint = CWaypoints.Instance != null ? CWaypoints.Instance.GetNearPoint(from) : null;
                }

                return _roadPoint;
            }
        }

        /// <summary>
        /// Only a changed value asks the level controller to recompute danger; setting the same
        /// value does nothing.
        /// </summary>
        public int DangerWeight
        {
            get => _dangerWeight;
            set
            {
                if (_dangerWeight == value)
                {
                    return;
                }

                _dangerWeight = value;
                CLevelController.Instance?.ChangeDanger();
            }
        }

        /// <summary>
        /// Reuses a WorkerController on this object or adds one on first use.
        /// </summary>
        private WorkerController WorkerController
        {
            get
            {
                if (_workerController == null)
                {
                    _workerController = GetComponent<WorkerController>();
                    if (_workerController == null)
                    {
                        _workerController = gameObject.AddComponent<WorkerController>();
                    }
                }

                return _workerController;
            }
        }

        private bool IsBusy => WorkerController.IsWorkTarget || WorkerController.Workers.Count > 0;

        private void Awake()
        {
            Registry.Add(this);
            StatesApi = GetComponent<StateController>();
            MouseEvents = GetComponent<MouseEvents>();
            MouseEvents.OnMouseLeftDownInteraction.AddListener(HandleInteraction);
            MouseEvents.OnMouseEnterInteraction.AddListener(ShowBubble);
            MouseEvents.OnMouseExitInteraction.AddListener(HideBubble);
            StatesApi.OnNewCurrentState.AddListener(OnNewCurrentState);
            // Keeps the transition only when it leads into a time state, so OnNewCurrentState can
            // tell that a timed phase has just ended.
            StatesApi.OnStateTransitionStarted.AddListener(t => _timeTransition = t.State.IsTimeState() ? t : null);
        }

        /// <summary>
        /// Clearing _paidPrice means a CancelInteraction after any state change refunds nothing.
        /// Interaction is turned back on only when a finished transition into a time state gives
        /// way to a state that isn't one.
        /// </summary>
        private void OnNewCurrentState(StateInfo info)
        {
            _paidPrice = null;
            if (_timeTransition != null && _timeTransition.Finished && !info.State.IsTimeState())
            {
                EnableInteracation();
            }

            _timeTransition = null;
        }

        private void OnDestroy()
        {
            Registry.Remove(this);
        }

        /// <summary>
        /// All four must hold: a current state exists, it isn't a time state, the object isn't
        /// busy, and every added check returns true; All stops at the first false check, so later
        /// checks may not run.
        /// </summary>
        public bool IsInteractionAllowed()
        {
            var state = CurrentStateData;
            return state != null && !state.IsTimeState() && !IsBusy && InteractionAllowedChecks.All(check => check());
        }

        private void HandleInteraction()
        {
            if (!IsInteractionAllowed())
            {
                return;
            }

            // The price is paid before anything is marked, so a failed payment leaves the object
            // as it was; the result of price.Copy() is what CancelInteraction refunds.
            var price = CurrentStateData.Price.Resources;
            if (!CLevelController.Instance.PayPrice(price))
            {
                return;
            }

            _paidPrice = price.Copy();
            WorkerController.IsWorkTarget = true;
            // As in the other delegate loops, the list is walked over a ToList snapshot so a
            // handler can add or remove delegates without breaking the loop.
            foreach (var handle in HandleInteractionDelegates.ToList())
            {
                handle();
            }

            CLevelController.Instance.GetUnitController().AddWorkerTarget(this);
        }

        public void CancelInteraction()
        {
            CLevelController.Instance.GetUnitController().RemoveWorkerTarget(this);
            WorkerController.StopWork();
            // The refund happens at most once, because _paidPrice is cleared right after; a state
            // change or ResetMe also clears it beforehand.
            if (_paidPrice != null)
            {
                CLevelController.Instance.AddResources(_paidPrice);
                _paidPrice = null;
            }

            foreach (var cancel in CancelInteractionDelegates.ToList())
            {
                cancel();
            }

            foreach (var worker in CLevelController.Instance.GetUnitController().GetWorkersByInterface<AbstractWorker>())
            {
                worker.RemoveTarget(this);
            }
        }

        /// <summary>
        /// Added delegates see the worker before WorkerController records its arrival.
        /// </summary>
        public void OnWorkerArrived(IWorker worker)
        {
            foreach (var arrived in WorkerArrivedDelegates.ToList())
            {
                arrived(worker);
            }

            WorkerController.WorkerArrived(worker);
        }

        /// <summary>
        /// Unlike CancelInteraction, this refunds nothing and leaves the unit controller's targets
        /// and the workers as they are.
        /// </summary>
        public void ResetMe()
        {
            WorkerController.StopWork();
            _paidPrice = null;
            StatesApi.ResetMe();
        }

        public void ActivateManualTimeState()
        {
            // Only a state flagged ManualTimeState starts its timed transition here; with no state
            // nothing happens.
            if (CurrentStateData == null || !CurrentStateData.ManualTimeState)
            {
                return;
            }

            StatesApi.StartTimeTransition();
        }

        public void DisableInteracation()
        {
            MouseEvents.IsInteractionDisabled = true;
        }

        public void EnableInteracation()
        {
            MouseEvents.IsInteractionDisabled = false;
        }

        private void ShowBubble()
        {
            var bubble = CLevelController.Instance.Bubble;
            if (bubble == null || CurrentStateData == null)
            {
                return;
            }

            var info = new BubbleInfo(CurrentStateData.StateName, transform.position, null, null, null, null)
            {
                IncomeRes = CurrentStateData.Income.Resources, PriceRes = CurrentStateData.Price.Resources
            };
            // The collect delegates may change the info after its name, position, income and price
            // are set and before it is shown.
            foreach (var collect in CollectBubbleInfoDelegates.ToList())
            {
                collect(info);
            }

            bubble.ShowBubble(info);
        }

        private void HideBubble()
        {
            CLevelController.Instance.Bubble?.HideBubble();
        }
    }
}
