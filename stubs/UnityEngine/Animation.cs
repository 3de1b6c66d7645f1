// Stand-in for Unity's engine API: Animator and RuntimeAnimatorController. Keeps values; no rendering,
// physics simulation, audio or input.
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        // No animation plays; state changes have nothing to drive.
        public void Play(string stateName)
        {
        }

        public void PlayInFixedTime(string stateName, int layer, float fixedTime)
        {
        }

        public void SetBool(string name, bool value)
        {
        }
    }
}
