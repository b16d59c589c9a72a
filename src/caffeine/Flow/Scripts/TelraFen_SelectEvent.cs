/*
 * Turns presses on this object into Flow events for its select node, with no network callbacks. A
 * press begins from a left-button pointer down that is not a drag, or from StartInteraction, and
 * ends from pointer up, EndInteraction or BeFree; isPressed makes each press begin and end once,
 * and Update calls the hold step every frame while it is set.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Caffeine.Flow.Nodes.Events;
using Caffeine.Runtime.Interactions;

namespace Caffeine.Flow.Scripts
{
    public class TelraFen_SelectEvent : TelraFenTouchInteractable, IPointerDownHandler, IPointerUpHandler
    {
        public TelraFen_SelectNodeEvent node;
        public Networking.SelectEventType type;

        public bool isPressed = false;

        void Update()
        {
            if( isPressed == true ) {
                SelectHold();
            }
        }

        /// <summary>
        /// Resets the latch without an OnSelectUp event, so a press interrupted by disabling never
        /// reports its release.
        /// </summary>
        public void OnDisable()
        {
            isPressed = false;
        }

        public override void StartInteraction(System.Collections.Generic.List<TelraFenInteractor> interactors)
        {
            StartSelect();
        }

        public override void EndInteraction(System.Collections.Generic.List<TelraFenInteractor> interactors)
        {
            EndSelect();
        }

        public override void BeFree()
        {
            EndSelect();
        }

        public void StartSelect()
        {
            if( isPressed == false ) {
                isPressed = true;
                if( type == Networking.SelectEventType.OnSelectDown ) {
                    if( node != null ) {
                        node.Event();
                    }
                }
            }
        }

        public void SelectHold()
        {
            if( type == Networking.SelectEventType.OnSelectHold ) {
                if( node != null ) {
                    node.Event();
                }
            }
        }

        /// <summary>
        /// Acts only on an open press: a pointer up after BeFree already ended it does nothing,
        /// since the first call cleared the flag.
        /// </summary>
        public void EndSelect()
        {
            if( isPressed == true ) {
                if( type == Networking.SelectEventType.OnSelectUp ) {
                    if( node != null ) {
                        node.Event();
                    }
                }
                isPressed = false;
            }
        }

        public void OnPointerDown( PointerEventData eventData)
        {
            if( eventData.button == PointerEventData.InputButton.Left && !eventData.dragging ) {
                StartSelect();
            }
        }

        public void OnPointerUp( PointerEventData eventData )
        {
            EndSelect();
        }
    }
}
