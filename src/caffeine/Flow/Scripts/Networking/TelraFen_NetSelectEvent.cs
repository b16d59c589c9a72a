/*
 * Turns presses on this object into Flow events for its networked select node. A press starts from
 * a left-button pointer down that is not a drag, or from StartInteraction, and ends from pointer
 * up, EndInteraction or BeFree. The isPressed flag makes each press start and end once, and Update
 * repeats the hold step every frame in between.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Caffeine.Flow.Nodes.Networking.Events;
using Caffeine.Runtime.Interactions;

namespace Caffeine.Flow.Scripts.Networking
{
    /// <summary>
    /// Same select state machine as TelraFen_SelectEvent. In addition it reports start and end
    /// through the node's net callbacks with its idString, whatever "type" is set to.
    /// </summary>
    public class TelraFen_NetSelectEvent : TelraFenTouchInteractable, IPointerDownHandler, IPointerUpHandler
    {
        public TelraFen_NetSelectNodeEvent node;
        public SelectEventType type;

        /// <summary>
        /// Latch for the current press: true from StartSelect until EndSelect or OnDisable clears
        /// it.
        /// </summary>
        public bool isPressed = false;

        void Update()
        {
            if( isPressed == true ) {
                SelectHold();
            }
        }

        /// <summary>
        /// Clearing the flag stops hold events but sends neither onNetEndEvent nor an OnSelectUp
        /// event, so a press cut off by disabling goes unreported.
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

        /// <summary>
        /// A second start while pressed is ignored, so pointer down followed by StartInteraction
        /// sends one start callback; the callback goes out before any OnSelectDown event.
        /// </summary>
        public void StartSelect()
        {
            if( isPressed == false ) {
                isPressed = true;
                if( node != null && node.onNetStartEvent != null ) node.onNetStartEvent.Invoke(node.idString);
                if( type == SelectEventType.OnSelectDown ) {
                    if( node != null ) {
                        node.Event();
                    }
                }
            }
        }

        public void SelectHold()
        {
            if( type == SelectEventType.OnSelectHold ) {
                if( node != null ) {
                    node.Event();
                }
            }
        }

        public void EndSelect()
        {
            if( isPressed == true ) {
                if( node != null && node.onNetEndEvent != null ) node.onNetEndEvent.Invoke(node.idString);
                if( type == SelectEventType.OnSelectUp ) {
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
