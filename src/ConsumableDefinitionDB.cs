/// <summary>
/// Definition database for ConsumableDefinition that adds no members of its own.
/// </summary>
public class ConsumableDefinitionDB : ResourceDefinitionDB<ConsumableDefinition, ConsumableDefinitionDB> {

}
