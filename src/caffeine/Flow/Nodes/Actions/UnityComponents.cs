/*
 * Component types that can be chosen by name, from core Unity ones to text, UI, video and an
 * interactable type.
 */
namespace Caffeine.Flow.Nodes.Actions
{
    public enum UnityComponents
    {
        Transform,
        Rigidbody,
        Collider,
        Renderer,
        AudioSource,
        Light,
        Camera,
        Animator,
        ParticleSystem,
        RectTransform,
        TMP_InputField,
        TMP_Text,
        InputField,
        Image,
        VideoPlayer,
        TelraFenInteractable
    }
}
