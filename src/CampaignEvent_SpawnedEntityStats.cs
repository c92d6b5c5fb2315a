using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Stats to apply to spawned entities when triggered by campaign event
/// Allows campaign editor tool to designate directional orientation, whether entity is immobilized, or upgraded, or health damage received.
/// </summary>
public class CampaignEvent_SpawnedEntityStats : IEncodable, IValidatable, IDecodable, IFullyEncodable, IVersioned 
{		
	public bool UpgradedArmor = false;
	public bool UpgradedSpeed  = false;
	public bool UpgradedAttack = false;
	public int DamageReceived = 0;
	public bool Immobilized = false;
	/// <summary>
	/// The entity direction.
	/// 0 = Default
	/// 1 and above = HexDirection, in the enum's declared order
	/// </summary>
	public int EnityDirectionIndex = 0; 
	
	public CampaignEvent_SpawnedEntityStats() { }
	
	/// <summary>
	/// Apply order matters. Stat modifiers first, then health rebuilt from the new total, then
	/// OnUpgrade, immobilization and facing last.
	/// </summary>
	public void ModifyStats(BaseEntity entity) 
	{
		var directionNames = this.SetDirectionNames();
		
		// apply stat changes to entity
		entity.SetStatModifier(BaseObject.Category.Health,(UpgradedArmor ? 2 : 0));
		entity.SetStatModifier(BaseObject.Category.Movement, (UpgradedSpeed ? 1 : 0));
		entity.SetStatModifier(BaseObject.Category.Damage, (UpgradedAttack ? 1: 0));

		var healthFacet = entity.GetComponent<HealthFacet>();
		if (null != healthFacet)
		{
			healthFacet.VisibleMaxHealth = entity.GetStatTotal(BaseObject.Category.Health);
			// Damage comes off the upgraded maximum. With a base of 3 and armor, the maximum is 5,
			// so DamageReceived 2 leaves 3. Nothing stops the result from going to zero or below.
			healthFacet.Health = healthFacet.VisibleMaxHealth - DamageReceived;
			healthFacet.VisibleHealth = healthFacet.Health;
		}
		
		// broadcast OnUpgrade to entity, since entity stats no longer default to undergoing upgrade cycle.
		entity.BroadcastMessage("OnUpgrade",SendMessageOptions.DontRequireReceiver);
		
		// apply immobilization  to entity
		if (Immobilized)
		{
			entity.PermanentlyImmobilizeUnit();
		}
		
		// apply direction to entity
		directionNames = this.SetDirectionNames();				
		// Index 0 keeps the entity's existing facing. Values outside the list are ignored without
		// error.
		if  ( (EnityDirectionIndex > 0) && (EnityDirectionIndex < directionNames.Count) )
		{
			var dir = (HexDirection)System.Enum.Parse(typeof(HexDirection),directionNames[EnityDirectionIndex].ToString());					
			entity.m_logicalRotation = Quaternion.LookRotation(HexWorld.GetCorrectFinalFacing(dir,true, entity.GetTeamIndex()), entity.Tile.transform.up);
			entity.transform.rotation = entity.m_logicalRotation;			
		}				
	}	
	
	/// <summary>
	/// Entry 0 is "Default", so enum names begin at index 1. This matches the numbering used by
	/// EnityDirectionIndex.
	/// </summary>
	private List<string> SetDirectionNames()
	{
		List<string> directionNames = new List<string>();
		directionNames.Add("Default");		
		var dirs = System.Enum.GetNames( typeof(HexDirection) );

		foreach  (var  d in dirs)
		{					
			directionNames.Add(d);
		}	
		
		return directionNames;
	}
	
	#region IVersioned
	public bool IsVersioned(out int version)
	{
		version = 0;
		return false;
	}
	#endregion
	
	#region IEncodable, can serialize to JSON
	public void Encode(NetworkEncoder encoder)
	{	
		encoder.Write("UpgradedArmor", UpgradedArmor);
		encoder.Write("UpgradedSpeed", UpgradedSpeed);
		encoder.Write("UpgradedAttack", UpgradedAttack);
		encoder.Write("DamageReceived", DamageReceived);
		encoder.Write("Immobilized", Immobilized);
		encoder.Write("Direction", EnityDirectionIndex);
	}
	#endregion
	
	#region IDecodable, can decode from JSON
	public void Decode(NetworkDecoder decoder)
	{
		UpgradedArmor = decoder.ReadBool("UpgradedArmor");
		UpgradedSpeed = decoder.ReadBool("UpgradedSpeed");
		UpgradedAttack = decoder.ReadBool("UpgradedAttack");
		DamageReceived = decoder.ReadInt("DamageReceived");
		Immobilized = decoder.ReadBool("Immobilized");
		EnityDirectionIndex = decoder.ReadInt("Direction");
	}
	#endregion
	
	#region IValidatable, can be tested for basic validity among its own
	/// <summary>
	/// Every combination of fields counts as valid, including negative damage and out-of-range
	/// directions.
	/// </summary>
	public bool Valid()
	{				
		return true;
	}
	#endregion		
}
