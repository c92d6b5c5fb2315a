/*
 * Push movement for entity owners, using PushMovement's behaviour unchanged.
 */
using System;
using UnityEngine;

[Serializable]
public class PushMovement_Entity : PushMovement<BaseEntity>
{
  public PushMovement_Entity()
  {
  }
}
