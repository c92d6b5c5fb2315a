/*
 * Handles the OnSetTeam broadcast by setting the main texture of each renderer material: team 0
 * gets m_redTeamTexture and team 1 gets m_blueTeamTexture.
 */
using UnityEngine;

[AddComponentMenu("AgeOfBooty/Ship Utility/Team Squid Color Component")]
public class TeamSquidColorComponent : MonoBehaviour
{
    [SerializeField]
    Texture m_redTeamTexture;
    [SerializeField]
    Texture m_blueTeamTexture;

    public void OnSetTeam(int teamIndex)
    {
        Renderer rend = GetComponent<Renderer>();
        if (rend.materials != null)
        {
            foreach (Material mat in rend.materials)
            {
                // Any other team index leaves the textures unchanged.
                if (teamIndex == 0)
                {
                    mat.mainTexture = m_redTeamTexture;
                }
                else if (teamIndex == 1)
                {
                    mat.mainTexture = m_blueTeamTexture;
                }
            }
        }
    }
}
