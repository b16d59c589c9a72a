/*
 * Event asset carrying an analytics Datum, creatable from the Create menu.
 */
using UnityEngine;

namespace Caffeine.Viewer.Events.New
{
    [CreateAssetMenu(fileName = "NewEvent.asset", menuName = "Caffeine/Events/New/AnalyticDatumEvent")]
    public class AnalyticDatumEvent : EventSO<Runtime.Analytics.Datum>
    {
    }
}
