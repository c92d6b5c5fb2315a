/*
 * Shows the icons of an avatar's starting fleet in up to three sprite slots and forwards a double
 * tap on a slot to a callback with that ship's ObjectInfoProvider. Initialize must run first,
 * since it stores the definition and callback that the double-tap handlers read.
 */
using System;
using UnityEngine;
using System.Linq;

public class AvatarStartingFleet : MonoBehaviour
{
    AvatarDefinition m_avatarDefinition;
    Action<ObjectInfoProvider> m_onStartingShipDoubleTap;

    [SerializeField]
    UISprite[] m_startingFleet = new UISprite[3];

    public void Initialize(AvatarDefinition avatarDefinition, Action<ObjectInfoProvider> onDoubleTap)
    {
        m_avatarDefinition = avatarDefinition;
        m_onStartingShipDoubleTap = onDoubleTap;

        for (int i = 0; i < m_startingFleet.Length; i++)
        {
            if (m_startingFleet[i] != null)
            {
                // if we have a unit, great! populate our icons. If not, leave them blank.
                Unit thisUnit = (i < m_avatarDefinition.StartingFleet.Length) ? m_avatarDefinition.StartingFleet[i] : null;
                if (thisUnit != null)
                {
                    var objectInfoProvider = thisUnit.GetComponent<ObjectInfoProvider>();
                    // A ship without an ObjectInfoProvider leaves the slot's sprite as it was.
                    if (objectInfoProvider != null)
                    {
                        m_startingFleet[i].atlas = objectInfoProvider.GetImageAtlas();
                        m_startingFleet[i].spriteName = objectInfoProvider.GetSpriteName();
                    }
                }
            }
        }
    }
    

    void OnStartingShipDoubleClick1()
    {
        CreateBoC(0);
    }

    void OnStartingShipDoubleClick2()
    {
        CreateBoC(1);
    }

    void OnStartingShipDoubleClick3()
    {
        CreateBoC(2);
    }

    void CreateBoC(int index)
    {
        // ElementAtOrDefault yields null for an index past the fleet, so tapping an empty slot,
        // such as slot 3 of a two-ship fleet, does nothing.
        Unit startingFleetMember = m_avatarDefinition.StartingFleet.ElementAtOrDefault(index);
        if (m_onStartingShipDoubleTap != null && startingFleetMember != null)
        {
            m_onStartingShipDoubleTap(startingFleetMember.GetComponent<ObjectInfoProvider>());
        }
    }
}
