/*
 * Empty MonoBehaviour with only a parameterless constructor and no state.
 */
using UnityEngine;

public class FlowController : MonoBehaviour
{
	public FlowController()
	{
	}
}
