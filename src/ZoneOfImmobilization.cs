/*
 * Declares an empty entity behaviour and lists it in the editor's component menu.
 */
using UnityEngine;

[AddComponentMenu("AgeOfBooty/Zone of Immobilization")]
public class ZoneOfImmobilization : BaseBehaviour<BaseEntity> {
	
}
