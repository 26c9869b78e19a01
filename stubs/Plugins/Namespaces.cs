// Stand-in for namespaces the game imports but uses nothing from (PlayMaker, Utilities, GameCenter).
namespace HutongGames.PlayMaker { internal static class _Namespace {} }
namespace Utilities { internal static class _Namespace {} }
namespace UnityEngine.SocialPlatforms.GameCenter { internal static class _Namespace {} }
