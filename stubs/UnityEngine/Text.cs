// Stand-in for the Unity engine: the UI label, with only the member that the scripts call.
namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text { get; set; }
    }
}
