/*
 * Lets the player pick a number for a GameGrid from a row of buttons, where the button at list
 * position i stands for number i+1. ShowPanel stores the grid, activates the panel and enables
 * only the buttons for the offered numbers. Clicking one reports its number to the grid through
 * SelectNumber and hides the panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class NumberSelectorPanel : MonoBehaviour {
	#region Atributes, properties
	[SerializeField]
	private GameGrid m_owner;
    public GameGrid Owner
    {
        get { return m_owner; }
    }
	
	[SerializeField]
    private List<GameObject> m_numberButtonsList = new List<GameObject>();
    public List<GameObject> NumberButtonsList
    {
        get { return m_numberButtonsList; }
    } 
	#endregion
	
	#region Methods
	#region public
	private void Awake(){
		
	}
	
    /// <summary>
    /// For use in inspector.
    /// </summary>
    /// <param name="sender"></param>
    public void SelectNumber(GameObject sender)
    {
        if (Owner != null)
        {
            for (int i = 0; i < m_numberButtonsList.Count; i++)
            {
                if (sender == m_numberButtonsList[i])
                {
                    Owner.SelectNumber(i + 1);
                }
            }
        }

        // The panel closes even when the sender is not in the list or no owner is set.
        this.ClosePanel();
    } 

    public void ClosePanel()
    {
        gameObject.SetActiveRecursively(false);
    }

    public void ShowPanel(List<int> p_possibleNumbers)
    {
        // Reuses whichever grid was stored last, by the two-argument overload or in the inspector.
        ShowPanel(p_possibleNumbers, m_owner);
    }

    public void ShowPanel(List<int> p_possibleNumbers, GameGrid p_sender)
    {
        Debug.Log("[NumberSelectorPanel] : ShowPanel");
        m_owner = p_sender;
        gameObject.SetActiveRecursively(true);

        ActiveButtons(p_possibleNumbers); 
    }
	#endregion
	
	#region private
    /// <summary>
    /// Ative just the buttons with possible numbers.
    /// </summary>
    /// <param name="p_possibleNumbers"></param>
    private void ActiveButtons(List<int> p_possibleNumbers)
    {
        for (int i = 0; i < m_numberButtonsList.Count; i++)
        {
            bool isActivable = false;

            for (int j = 0; j < p_possibleNumbers.Count; j++)
            {
                if (p_possibleNumbers[j] - 1 == i)
                {
                    // The UnityEngine.Object to bool conversion is true only for a live button, so
                    // offered numbers {2, 5} enable list slots 1 and 4, and out-of-range numbers
                    // enable nothing.
                    isActivable = m_numberButtonsList[i];
                }
            }

            if (m_numberButtonsList[i] != null)
            {
                m_numberButtonsList[i].SetActiveRecursively(isActivable);
            }
        }
    } 

    private void Update()
    {
    }
	#endregion
	#endregion
}
