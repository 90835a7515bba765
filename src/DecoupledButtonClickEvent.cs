/*
 * Posts the notification named in the inspector, with this component as payload, whenever the
 * object receives a pointer click.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class DecoupledButtonClickEvent : MonoBehaviour, IPointerClickHandler
{
    public string notification;

    public void OnPointerClick( PointerEventData eventData ){
        NotificationServer.instance.postNotification( notification, this );
    }
}
