/*
 * Turns horizontal mouse drags over a strip of tutorial pages into page changes. UITutorial fills
 * its InGameTutorialPages list and then calls SetInitialProperties, which resets this transform,
 * fits the BoxCollider around the pages and decides whether swiping is allowed. Each frame, Update
 * records a press that lands on a collider carrying this component. On release it compares the x
 * positions and calls NextPage or PreviousPage, which shift currentPosition by PagesSpacing and
 * tween toward it.
 */
using UnityEngine;

public class TutorialPage : MonoBehaviour
{
	[SerializeField]
	private Camera cam;
	[SerializeField]
	private UITutorial uiTutorial;
	[SerializeField]
	private GameObject previousPageButton;
	[SerializeField]
	private GameObject nextPageButton;

	[SerializeField]
	private float speed = 0.2f;

	private bool canSwipe;
	/// <summary>
	/// One-based index of the page on screen, kept between 1 and the page count by NextPage and
	/// PreviousPage.
	/// </summary>
	private int page = 1;

	private Vector3 currentPosition;
	private Vector3 initMousePosition;
	private bool pressing;
	private BoxCollider myCollider;



	private void Awake ()
	{
		myCollider = GetComponent<BoxCollider>();
	}



	private void Update ()
	{
		if (!canSwipe)
		{
			return;
		}

		// The press is checked before the release, so a press and a release in the same frame are
		// both handled.
		GetInitialTouch();
		StopPressing();
	}



	#region Public Methods
	public void SetInitialProperties ()
	{
		page = 1;

		currentPosition = Vector3.zero;
		transform.localPosition = currentPosition;

		// Centres the collider on the mean x of the pages; e.g. pages at 0, 400 and 800 give a
		// centre of 400 and, with spacing 400, a width of 1200.
		float x = 0f;
		foreach (GameObject go in uiTutorial.InGameTutorialPages)
		{
			x += go.transform.localPosition.x;
		}
		x /= uiTutorial.InGameTutorialPages.Count;

		myCollider.center = new Vector3(x, 0f, 0f);
		myCollider.size = new Vector3(uiTutorial.PagesSpacing * uiTutorial.InGameTutorialPages.Count, uiTutorial.PagesSpacing, 1f);

		canSwipe = uiTutorial.InGameTutorialPages.Count > 1;

		previousPageButton.SetActive(false);
		nextPageButton.SetActive(canSwipe);
	}
	#endregion



	#region Private Methods
	private void NextPage ()
	{
		if (page < uiTutorial.InGameTutorialPages.Count)
		{
			page++;
			currentPosition.x -= uiTutorial.PagesSpacing;
		}
		// The tween also runs when the page did not change, so a swipe past the first or last page
		// springs back to the current position.
		TweenPosition.Begin(gameObject, speed, currentPosition);

		if (!canSwipe)
		{
			return;
		}
		previousPageButton.SetActive(true);
		if (page >= uiTutorial.InGameTutorialPages.Count)
		{
			nextPageButton.SetActive(false);
		}
	}



	private void PreviousPage ()
	{
		if (page > 1)
		{
			page--;
			currentPosition.x += uiTutorial.PagesSpacing;
		}
		TweenPosition.Begin(gameObject, speed, currentPosition);


		if (!canSwipe)
		{
			return;
		}
		nextPageButton.SetActive(true);
		if (page <= 1)
		{
			previousPageButton.SetActive(false);
		}
	}



	private void GetInitialTouch ()
	{
		if (Input.GetMouseButtonDown(0))
		{
			Ray ray = cam.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit = new RaycastHit();

			if (Physics.Raycast(ray, out hit, 1000))
			{
				if (hit.collider.GetComponent<TutorialPage>() != null)
				{
					Debug.Log("[TutorialPage] GetInitialTouch");
					pressing = true;
					initMousePosition = Input.mousePosition;
				}
			}
		}
	}



	private void StopPressing ()
	{
		if (!pressing)
		{
			return;
		}
		if (Input.GetMouseButtonUp(0))
		{
			Debug.Log("[TutorialPage] StopPressing");
			// A release at exactly the starting x counts as a leftward swipe and goes to the next
			// page.
			bool isGoingRight = Input.mousePosition.x > initMousePosition.x;

			if (isGoingRight)
			{
				Debug.Log("MOVE TO RIGHT AND PAGE GOES TO LEFT");
				PreviousPage();
			}
			else
			{
				Debug.Log("MOVE TO LEFT AND PAGE GOES TO RIGHT");
				NextPage();
			}

			pressing = false;
		}
	}
	#endregion
}
