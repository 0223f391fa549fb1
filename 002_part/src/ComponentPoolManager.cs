using System.Collections.Generic;
using UnityEngine;

// this is a singleton - this object should be held on an empty game object in a scene.
/// <summary>
/// manages a pool of components to re-use. The idea is to take components off a free component 
/// basis avoids heavy creation of objects during play - which can slow down game.
/// </summary>
/// <typeparam name="T1">class of object we want to manage. Must be monobehavior</typeparam>
/// <typeparam name="T2">components to cache</typeparam>
public class ComponentPoolManager<T1, T2> : MonoBehaviourSingleton<T1>
	where T1 : MonoBehaviour
    where T2 : Behaviour
{
    /// <summary>
    /// A component counts as free exactly when it is disabled; callers give one back by setting
    /// enabled to false.
    /// </summary>
    private List<T2> m_pool = new List<T2>();

    /// <summary>
    /// This is also the number of components added each time the pool grows. It must be at least 1:
    /// with 0 nothing is added, and the index read after growing is out of range.
    /// </summary>
    [SerializeField]
    int m_poolResizeAmount = 10; 

    void Awake()
    {
        base.Awake();

        IncreasePoolSize(m_pool);
    }

    // when you want a new component, call.
    // this will automatically add to the list if run out of components..
    private void IncreasePoolSize(List<T2> _pool)
    {
        // All pooled components are added to this manager's own GameObject.
        for (int i = 0; i < m_poolResizeAmount; ++i)
        {
            // create an instance of a component
            T2 c = this.gameObject.AddComponent<T2>();

            // disable by default & setup
            InitComponent(c);

            // add to the pool
            _pool.Add(c);
        }
    }

    // you should set stuff on this, and call enable when you need to actually run the component
    protected virtual void InitComponent(T2 _component)
    {

        // Overrides must leave the component disabled; otherwise it is never handed out as free.
        _component.enabled = false;
    }

    // get our next unenabled pool component - or return null if there are none free
    protected T2 GetFreeComponent()
    {
        // After a full scan, counter equals the old pool size. New components are appended after
        // that point, so m_pool[counter] is the first new one.
        int counter = 0;
        T2 currentRetriever;

        for (int i = 0; i < m_pool.Count; ++i)
        {
            currentRetriever = m_pool[i];
            if (!currentRetriever.enabled)
            {
                currentRetriever.enabled = true;
                return currentRetriever;
            }
            ++counter;
        }	// for

        //they are all used! Make our pool bigger....
        IncreasePoolSize(m_pool);

        currentRetriever = m_pool[counter];
        currentRetriever.enabled = true;
        return currentRetriever;
    }
}
