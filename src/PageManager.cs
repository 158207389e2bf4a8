/*
 * Declares an empty MonoBehaviour component with no members of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class PageManager : MonoBehaviour
{
}
