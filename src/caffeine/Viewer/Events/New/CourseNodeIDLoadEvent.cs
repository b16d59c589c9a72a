/*
 * Event asset carrying a uint course node ID, creatable from the Create menu.
 */
using UnityEngine;

namespace Caffeine.Viewer.Events.New
{
    [CreateAssetMenu(fileName = "NewEvent.asset", menuName = "Caffeine/Events/New/CourseNodeIDLoadEvent")]
    public class CourseNodeIDLoadEvent : EventSO<uint>
    {
    }
}
