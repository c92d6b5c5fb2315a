/*
 * Death ability whose behaviour comes entirely from its ApotheferryDeathExplosionSpawnerCreator
 * type argument.
 */
using UnityEngine;
using ActionCreators;

public class ApotheferryDeathExplosionSpawner : DeathAbility<ApotheferryDeathExplosionSpawnerCreator>
{
}
