/*
 * Plays sounds for game events: a level-up sound on PlayerDataController.OnChangeLevel, stage
 * music on each NewFlowController.OnStartLevel, and a gauge sound on the grid's OnGaugeFullFilled.
 * Level and start handlers are attached in Awake, the grid handler at each level start, and
 * OnDestroy removes all three while their sources still exist.
 */
using UnityEngine;

public class SoundEventConnector : MonoBehaviour
{
    // Flow Methods
    private void Awake()
    {
        PlayerDataController.Instance.OnChangeLevel += OnChangeLevel;
        NewFlowController.Instance.OnStartLevel += OnStartLevel;
    }

    private void OnDestroy()
    {
        if( PlayerDataController.Instance != null )
        {
            PlayerDataController.Instance.OnChangeLevel -= OnChangeLevel;
        }
        
        if( NewFlowController.Instance != null )
        {
            NewFlowController.Instance.OnStartLevel -= OnStartLevel;
        }
        
        if( ( StageManager.Instance != null ) && ( StageManager.Instance.GameGrid != null ) )
        {
            StageManager.Instance.GameGrid.OnGaugeFullFilled -= OnGaugeFullFilled;
        }
    }

    // Events
    private void OnStartLevel()
    {
        // Stage id 12 selects BossTheme; every other stage gets Theme.
        SoundMusicManager.Play( ( NewFlowController.Instance.LastSelectedStageId == 12 ) ? "BossTheme" : "Theme" );
        StageManager.Instance.GameGrid.OnGaugeFullFilled += OnGaugeFullFilled;
    }

    private void OnGaugeFullFilled()
    {
        Debug.Log( "SoundEventConnector.OnGaugeFullFilled" );
        SoundFXManager.Play( "FillGaugeBar" );
    }

    private void OnChangeLevel( int p_num )
    {
        SoundFXManager.Play( "LevelUp" );
    }
}
