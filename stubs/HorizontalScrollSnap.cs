// Replacement of the UI extension's HorizontalScrollSnap (own code): a carousel whose screens are its children.
namespace UnityEngine.UI.Extensions
{
    public class HorizontalScrollSnap : MonoBehaviour
    {
        public int _currentScreen;
        public int CurrentPage => _currentScreen;

        public void GoToScreen(int screenIndex)
        {
            if (screenIndex >= 0 && screenIndex < transform.childCount) _currentScreen = screenIndex;
        }
    }
}
