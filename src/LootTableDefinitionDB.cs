/// <summary>
/// Definition database for LootTableDefinition that adds no members of its own.
/// </summary>
public class LootTableDefinitionDB : ResourceDefinitionDB<LootTableDefinition, LootTableDefinitionDB> {

}
