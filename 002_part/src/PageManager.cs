using UnityEngine;
using UnityEngine.UI;
using Message = EventAggregator.Message;

/// <summary>
/// An empty component with no members.
/// </summary>
public class PageManager : MonoBehaviour
{
}
