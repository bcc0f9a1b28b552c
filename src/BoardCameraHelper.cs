/*
 * Drives board-camera dragging from clicks on a drag surface and keeps that surface bounded to the
 * current board. Update calls GetClick each frame, which raycasts from dragObjectCamera. A hit on
 * a DragObject starts a drag and opens a clickInterval window in which a second hit cancels the
 * drag. The static methods go through Instance, which Awake sets, and SetDragObjectLimits reads
 * tile positions, so it must run after the board or boss board is built.
 */
using UnityEngine;

public class BoardCameraHelper : MonoBehaviour {

    [SerializeField]
    private Camera dragObjectCamera;

    [SerializeField]
    private BoardCamera boardCamera;

    [SerializeField]
    private DragObject dragObject;

    bool isPressing;
    bool firstClick;
    float initClickTime;

    [SerializeField]
    private float limitsFreeView = 1000;

    float clickInterval = 0.3f;

    static BoardCameraHelper instance;
    private static BoardCameraHelper Instance
    {
        get
        {
            if (instance == null)
                instance = FindObjectOfType<BoardCameraHelper>();

            return instance;
        }
    }
	// Use this for initialization
	void Awake () {
        instance = this;
	}
	
	// Update is called once per frame
	void Update () {
        GetClick();
	}

    public static void SetDragObjectLimits()
    {
        Instance.InternalSetDragObjectLimits();
    }

    public static void HideGrid(bool isHided)
    {
        if (isHided)
        {
            // While hidden, the drag surface is moved down and enlarged; the shown state puts it
            // back at the centre at scale 800.
            Instance.dragObject.transform.localPosition = new Vector3(0, -280, 100);
            Instance.dragObject.transform.localScale = new Vector3(1500, 1500, 1);
        }
        else
        {
            Instance.dragObject.transform.localPosition = new Vector3(0, 0, 100);
            Instance.dragObject.transform.localScale = new Vector3(800, 800, 1);
        }
    }

    /// <summary>
    /// Ends any drag in progress by disabling the DragObject and clearing the camera's Draggin
    /// flag.
    /// </summary>
    public static void MakeAMatch()
    {
        Instance.CancelDrag();
    }

    public void InternalSetDragObjectLimits()
    {
        // The bounds start at the opposite extremes, so the first tile found sets both its min and
        // its max.
        float minX = float.MaxValue;
        float maxX = float.MinValue;
        float minY = float.MaxValue;
        float maxY = float.MinValue;

        if (BossController.Instance.IsBossStage())
        {
            BossBoard bossBoard = BossController.Instance.GetCurrentBossboard();
            foreach (var item in bossBoard.allValidTiles)
            {
                Vector3 tilePos = item.Position;
                minX = Mathf.Min(minX, tilePos.x);
                maxX = Mathf.Max(maxX, tilePos.x);

                minY = Mathf.Min(minY, tilePos.y);
                maxY = Mathf.Max(maxY, tilePos.y);
            }

        }
        else
        {
            for (int x = 0; x < StageManager.Instance.GameBoard.sizeX; ++x)
            {
                for (int y = 0; y < StageManager.Instance.GameBoard.sizeY; ++y)
                {
                    // Skips missing columns and empty cells, so only placed tiles widen the
                    // bounds.
                    if (StageManager.Instance.GameBoard.Board[x] != null && StageManager.Instance.GameBoard.Board[x][y] != null)
                    {
                        Vector3 tilePos = StageManager.Instance.GameBoard.GetTilePosition(x, y);
                        minX = Mathf.Min(minX, tilePos.x);
                        maxX = Mathf.Max(maxX, tilePos.x);

                        minY = Mathf.Min(minY, tilePos.y);
                        maxY = Mathf.Max(maxY, tilePos.y);
                    }
                }


            }
        }

        // Pads each side by limitsFreeView. For example, tiles spanning x from -300 to 300 with
        // the default 1000 give x limits of -1300 to 1300.
        dragObject.SetLimits(minX - limitsFreeView, maxX + limitsFreeView, minY - limitsFreeView, maxY + limitsFreeView);
    }

    private void StartDrag()
    {
        dragObject.enabled = true;

        boardCamera.Draggin = true;
    }

    private void CancelDrag()
    {
        dragObject.enabled = false;
        boardCamera.Draggin = false;
    }

    private void GetClick()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = dragObjectCamera.ScreenPointToRay(Input.mousePosition);
            RaycastHit hit;
            hit = new RaycastHit();

            // Only colliders within 2000 units along the ray are considered.
            if (Physics.Raycast(ray, out hit, 2000))
            {
                if (hit.collider.GetComponent<DragObject>() != null)
                {
                    if (firstClick)
                        CancelDrag();
                    else
                    {
                        isPressing = true;

                        firstClick = true;
                        initClickTime = Time.time;

                        StartDrag();
                    }
                }
            }

        }

        // Closes the cancel window once more than clickInterval has passed. A click at 10.0 s
        // keeps firstClick set until the first Update after 10.3 s, and the next hit after that
        // starts a new drag.
        if (firstClick)
        {
            if (Time.time - initClickTime > clickInterval)
            {
                firstClick = false;
            }
        }
    }
}
