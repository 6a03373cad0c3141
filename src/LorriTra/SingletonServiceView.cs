/*
 * Lazily finds, or else creates and keeps across scene loads, one component of type TWrapper, and
 * exposes its service instance through an interface type.
 */
using UnityEngine;


namespace LorriTra
{
  public class SingletonServiceView<IWrapped, TWrapped, TWrapper> : MonoBehaviour where TWrapped : IWrapped, new() where TWrapper : SingletonServiceView<IWrapped, TWrapped, TWrapper>
  {
    /// <summary>
    /// Static fields are separate for each closed generic type, so every TWrapper has its own
    /// instance.
    /// </summary>
    private static TWrapper s_instance = null;


    protected TWrapped m_Service = new TWrapped();


    // Properties
    public static TWrapper Instance
    {
      get
      {
        // After the quit callback, no new object is created; the getter returns whatever is
        // cached, which can be null.
        if ( s_instance == null && !IsApplicationQuitting )
        {
          s_instance = FindObjectOfType<TWrapper>();
          if ( s_instance == null )
          {
            GameObject gameObject = new GameObject( typeof(TWrapper).Name );
            s_instance = gameObject.AddComponent<TWrapper>();

            // Initialize runs only for an instance created here, not for one found in the scene.
            s_instance.Initialize();

            DontDestroyOnLoad( s_instance );
          }
        }

        return s_instance;
      }
    }

    public IWrapped Service { get { return m_Service; } }


    protected virtual void Initialize() {}


    // Mono
    private void OnApplicationQuit()
    {
      IsApplicationQuitting = true;
    }


    // Data
    private static bool IsApplicationQuitting = false;
  }
}
