using UnityEngine;

public abstract class GameSingleton<T> : MonoBehaviour where T : GameSingleton<T>
{
    static GameSingleton()
    {
    }

    protected GameSingleton() { }

    // 각 게임의 모든 싱글톤 클래스는 이 인스턴스를 이용해서 접근한다.
    public static T instance
    {
        get
        {
            if (m_Instance == null)
            {
                // A component already in the scene is reused before a new object is created.
                m_Instance = FindObjectOfType(typeof(T)) as T;

                // 이 타입의 객체가 하나도 없다
                if (m_Instance == null)
                {
                    // 새로운 GameObject를 만들고 컴포넌트로 붙인다.
                    m_Instance = new GameObject(typeof(T).ToString() + "Instance", typeof(T)).GetComponent<T>();
                    // Adding T in the GameObject constructor runs its Awake first, which has
                    // already set m_Instance and called Init.
                    if (m_Instance == null)
                    {
                        Debug.LogError("Problem during the creation of " + typeof(T).ToString());
                    }
                }
            }
            return m_Instance;
        }
    }       

    //게임이 시작되면 Awake가 호출된다.
	protected void Awake()
	{
        // Every copy persists across scene loads, but only the first one to wake claims the
        // instance and runs Init.
        DontDestroyOnLoad(gameObject);
		// 다른 객체들이 이 싱글톤 클래스에 접근할 수 있도록 
        if (m_Instance == null)
        {
            m_Instance = this as T;
            m_Instance.Init();
        }
	}	

    // 클래스가 싱글톤임을 목적으로 가지고 있음을 명시.
    // 이것을 사용하면 전체적인 형식이 비슷해짐.
    private static T m_Instance;

    // 상속받는 클래스에서 사용할 Initializer 이다.
    // 유니티 AddComponent를 통해 인스턴스가 생성되기 때문에 C# 생성자를 정의해서 사용하지 않는다.
    // instance 속성을 통해 얻어온 인스턴스에 멤버들의 접근을 하고 싶으면 Init()을 오버라이드해서 
    // 초기화를 수행하면 된다.
    public virtual void Init()
    {
    
    }

    // 상속받는 클래스에서 사용할 Finalizer 이다.
    // 유니티 얼로케아터 딜로제이터를 통해 인스턴스가 소멸되기 때문에 C# 소멸자를 정의해서 사용하지 않는다.
    // Finalizer의 수행 보장을 위해 OnApplicationQuit()에서 이 Dispose()가 호출된다.
    public virtual void Dispose()
    {
    
    }

    // 게임 종료되었을 때 호출된다. (에디터상에서도 Stop할 때 마다 호출된다.)
    private void OnApplicationQuit()
    {
        // Cleared on quit, so a later access searches for or creates a new instance.
        m_Instance = null;

        Dispose();
    }
}
