/*
 * Shows a difficulty as a row of pips, activating the first N pip objects and hiding the rest.
 */
using UnityEngine;

public class AvatarDifficultyVisual : MonoBehaviour {

    [SerializeField] 
    private GameObject[] m_pipsList;

    public void SetDifficulty (int difficutlySetting) {
        for (int i = 0; i < m_pipsList.Length; i++) {
            // For example, difficulty 2 with 5 pips shows the first two. A value of 0 or less
            // shows none, and a value at or above the count shows all.
            if (i < difficutlySetting) {
                m_pipsList[i].SetActive(true);
            } else {
                m_pipsList[i].SetActive(false);
            }
        }
    }

}
