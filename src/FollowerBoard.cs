/*
 * Walks a follower along the board's followerPath one tile at a time and ends the stage with a
 * FollowerHit loss when it comes near the avatar or lands on the avatar's tile. Update does
 * nothing while StageManager blocks interaction, and it moves the follower only while both
 * m_canMove and m_moving are set. Each FollowerMove call either takes the next tile from
 * followerPath at m_pathCounter or steps toward the current goal tile. When the previous tile was
 * a shortcut listed in teleportPath, that step is a jump instead. Arrival also records the time
 * the leg took in timeBetweenTiles.
 */
using UnityEngine;

public class FollowerBoard : WalkBehaviour
{
    public bool m_canMove = false;
    public bool m_moving = false;

    int m_pathCounter;
    private bool m_teleporting;

    protected override void Update()
    {
        // A missing StageManager does not block movement.
        if (StageManager.Instance != null && !StageManager.Instance.CanInteract)
        {
            return;
        }
        // m_moving is cleared when the path runs out; setting it again continues from
        // m_pathCounter.
        if (m_canMove && m_moving)
        {
            FollowerMove(transform);
        }
    }

    private void CheckAvatarRelativeDistance()
    {
        Vector2 position = new Vector2(transform.position.x, transform.position.y);
        Vector2 playerPosition = new Vector2(StageManager.Instance.GameBoard.avatarInGame.transform.position.x, StageManager.Instance.GameBoard.avatarInGame.transform.position.y);

        float distance = Vector2.Distance(position, playerPosition);

        // Checked on every moving frame, in addition to the tile check made on arrival.
        if (distance <= 20)
        {
            StageManager.Instance.GameBoard.FinishStageWithLoss(NewFlowController.LoseGameReason.FollowerHit);
        }
    }

    private void FollowerMove(Transform avatarTransform)
    {
        // The frame that picks the first goal does no movement.
        if (goalTile == null)
        {
            goalTile = (StageManager.Instance.GameBoard as GameBoardNormal).followerPath[m_pathCounter];
            
			m_moving = true;
			m_pathCounter++;
        }
        else
        {
            float distance = Vector2.Distance(avatarTransform.position, goalTile.Position);
            CheckAvatarRelativeDistance();
            // A tolerance of 0.1 counts as arrival at the goal tile.
            if (distance > 0.1f)
            {
                Vector3 goalPosition = new Vector3(goalTile.Position.x, goalTile.Position.y, avatarTransform.position.z);

                // The flag is used once: the whole leg after a shortcut tile is covered in one
                // frame.
                if (m_teleporting)
                {
                    m_teleporting = false;
                    avatarTransform.position = goalPosition;
                }
                else
                {
                    avatarTransform.position = Vector3.MoveTowards(avatarTransform.position, goalPosition, walkVelocity * Time.deltaTime);
                }

                // -1 means the leg has no start time yet; with a start at 3.0 and arrival at 3.4,
                // timeBetweenTiles becomes 0.4.
                if (Mathf.Approximately(initMove, -1))
                {
                    initMove = Time.time;
                }
            }
            else
            {
                myBoardPosition = goalTile;
                CheckAvatarPosition(myBoardPosition);
                // When m_pathCounter reaches the path's end, the follower stops on the last tile.
                if (m_pathCounter < (StageManager.Instance.GameBoard as GameBoardNormal).followerPath.Count)
                {
                    if (myBoardPosition.ContainsTileMember("ShortcutTile") &&
                        (StageManager.Instance.GameBoard as GameBoardNormal).CheckListRedundancy((StageManager.Instance.GameBoard as GameBoardNormal).teleportPath, myBoardPosition))
                    {
                        m_teleporting = true;
                    }

                    goalTile = (StageManager.Instance.GameBoard as GameBoardNormal).followerPath[m_pathCounter];

                    m_pathCounter++;
                }
                else
                {
                    m_moving = false;
                }
                timeBetweenTiles = Time.time - initMove;
                initMove = -1;
            }
        }

    }

    /// <summary>
    /// Compares grid indices rather than world distance.
    /// </summary>
    private void CheckAvatarPosition(Tile tile)
    {
        if (StageManager.Instance.GameBoard.CheckAvatarPosition(tile.IndexI, tile.IndexJ))
        {
            StageManager.Instance.GameBoard.FinishStageWithLoss(NewFlowController.LoseGameReason.FollowerHit);
        }
    }
}
