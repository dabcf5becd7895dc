/*
 * Sets a single directional link in a UI button's navigation.
 */
using UnityEngine;
using UnityEngine.UI;

public class ElrevanNavigation : MonoBehaviour
{
    public enum Direction
    {
        UP,
        DOWN,
        LEFT,
        RIGHT
    }

	/// <summary>
	/// Makes from the target of to in direction direct, and does nothing if either is null. Unity
	/// uses these links only in Explicit navigation mode, which is not set here.
	/// </summary>
	public static void set(ElrevanNavigation.Direction direct, Button to, Button from)
	{
		if (to == null || from == null)
		{
			return;
		}
		// Navigation is a struct, so this copy is edited and then assigned back to the button.
		UnityEngine.UI.Navigation navigation = to.navigation;
		switch (direct)
		{
		case Direction.UP:
			navigation.selectOnUp = from;
			break;
		case Direction.DOWN:
			navigation.selectOnDown = from;
			break;
		case Direction.LEFT:
			navigation.selectOnLeft = from;
			break;
		case Direction.RIGHT:
			navigation.selectOnRight = from;
			break;
		}
		to.navigation = navigation;
	}
}
