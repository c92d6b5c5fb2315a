// Stand-in for outside namespaces the game imports but takes nothing from (A* Pathfinding, a MiniJSON
// build, Prime31's P31/P31RestKit, and Loot, NorvoliaIds, Better): one marker type each makes the
// namespace exist. P31RestKit.RestMessageData is named by a using alias only.
namespace Pathfinding { static class Marker { } }
namespace Json { static class Marker { } }
namespace P31 { static class Marker { } }
namespace P31RestKit { public class RestMessageData { } }
namespace Loot { static class Marker { } }
namespace NorvoliaIds { static class Marker { } }
namespace Better { static class Marker { } }
