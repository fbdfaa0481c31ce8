using UnityEngine;

/// <summary>
/// Hosts the coroutines of the get-more-games service calls.
/// </summary>
public class WebCoroutiner : MonoBehaviour
{
}
