/*
 * On hover, takes the digits of the entered object's name, such as 3 from Star3, and sends
 * ChangeStar upward with that number.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;


public class StarClickHandler : MonoBehaviour, IPointerEnterHandler
{

    public void OnPointerEnter(PointerEventData eventData)
    {
        string index = Regex.Replace(eventData.pointerEnter.transform.name, "[^0-9]+", string.Empty);
        int indexInt = int.Parse(index);
        SendMessageUpwards("ChangeStar", indexInt);
    }
}
