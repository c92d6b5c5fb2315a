/*
 * Handles the OnSetTeam message that BaseEntity.SetTeamIndex broadcasts. It tints every material
 * on this renderer with the color of that team.
 */
using UnityEngine;

[AddComponentMenu("AgeOfBooty/Ship Utility/Team Color Component")]
public class TeamColorComponent : MonoBehaviour
{
    public void OnSetTeam(int teamIndex)
    {
        Renderer rend = GetComponent<Renderer>();
        if (rend.materials != null)
        {
            foreach (Material mat in rend.materials)
            {
                // The team index must be valid for GameManager's team list.
                mat.color = Singleton<GameManager>.Instance.Teams[teamIndex].GetColor();
            }
        }
    }
}
