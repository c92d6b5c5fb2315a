/*
 * Serializable lists of avatar, card and ship item ids; each one starts empty rather than null.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class CampaignPopupData
{
    public List<string> AvatarItemIds = new List<string>();
    public List<string> CardItemIds = new List<string>();
    public List<string> ShipItemIds = new List<string>();
}
