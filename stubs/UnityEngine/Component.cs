// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour, with the coroutines that the
// player loop resumes.
using System.Collections;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        private bool m_Enabled = true;

        internal bool awoken;
        internal bool started;

        public bool enabled
        {
            get { return m_Enabled; }
            // Setting this only flips the flag, whereas Unity also calls OnEnable or OnDisable
            // when the value changes.
            set { m_Enabled = value; }
        }

        public bool isActiveAndEnabled
        {
            get { return m_Enabled && gameObject.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>Runs the routine at once up to its first yield; the player loop resumes it.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine coroutine = new Coroutine(this, routine);
            Player.coroutines.Add(coroutine);
            coroutine.Step();
            return coroutine;
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine coroutine in Player.coroutines)
            {
                if (coroutine.routine == routine)
                {
                    coroutine.done = true;
                }
            }
        }

        public void StopCoroutine(Coroutine routine)
        {
            routine.done = true;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;
        internal bool done;
        private int yieldedInFrame;
        private float resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        /// <summary>Resumable in a later frame than the one it yielded in, once its wait is over.</summary>
        internal bool Ready
        {
            get { return Player.frameCount > yieldedInFrame && Time.time >= resumeAt; }
        }

        internal void Step()
        {
            bool more;
            try
            {
                more = routine.MoveNext();
            }
            catch (System.Exception exception)
            {
                Debug.LogException(exception);
                more = false;
            }
            if (!more)
            {
                done = true;
                return;
            }
            yieldedInFrame = Player.frameCount;
            // Any yield other than WaitForSeconds resumes in the next frame, including a yielded
            // Coroutine, which in Unity is waited on until it finishes.
            resumeAt = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0;
        }
    }
}
