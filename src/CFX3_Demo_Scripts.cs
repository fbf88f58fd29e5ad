//Script to randomize directions. Attach this script as a parent to the rotating object.
////////////////////////////////////////////////
public class CFX_Demo_RandomDir : UnityEngine.MonoBehaviour
{
	public UnityEngine.Vector3 min = new UnityEngine.Vector3(0.0f, 0.0f, 0.0f);
	public UnityEngine.Vector3 max = new UnityEngine.Vector3(0.0f, 360f, 0.0f);
	private void Start ()
	{
        transform.eulerAngles = new UnityEngine.Vector3(UnityEngine.Random.Range(min.x, max.x), UnityEngine.Random.Range(min.y, max.y), UnityEngine.Random.Range(min.z, max.z));
	}
}

public class CFX_Demo_RandomDirectionTranslate : UnityEngine.MonoBehaviour
{
	public float speed = 30;
	public UnityEngine.Vector3 baseDir = UnityEngine.Vector3.zero;
	public UnityEngine.Vector3 axis = UnityEngine.Vector3.forward;
	public bool gravity = false;
	UnityEngine.Vector3 dir;
	
	void Start ()
	{
		this.dir = new UnityEngine.Vector3 (UnityEngine.Random.Range(0.0f,360.0f), UnityEngine.Random.Range(0.0f,360.0f),  UnityEngine.Random.Range(0.0f,360.0f) ).normalized;
		dir.Scale(this.axis);
		dir += this.baseDir;
	}
	void Update ()
	{
        transform.Translate(dir * speed * UnityEngine.Time.deltaTime);
		if(gravity)
            transform.Translate(UnityEngine.Physics.gravity * UnityEngine.Time.deltaTime);
	}
}

////////////////////////////////////////////////
public class CFX_Demo_RotateCamera : UnityEngine.MonoBehaviour
{
	public UnityEngine.Transform rotationCenter;
	public float speed = 30.0f;
	public static bool rotating = true;
	void Update ()
	{
		if(rotating)
            transform.RotateAround(rotationCenter.position, UnityEngine.Vector3.up, speed * UnityEngine.Time.deltaTime);
	}
}


////////////////////////////////////////////////
[UnityEngine.RequireComponent(typeof(UnityEngine.ParticleSystem))]
public class CFX_AutoDestructShuriken : UnityEngine.MonoBehaviour
{
	public bool OnlyDeactivate;
	
	void OnEnable()
	{
		StartCoroutine( "CheckIfAlive" );
	}
	
	System.Collections.IEnumerator CheckIfAlive ()
	{
		while(true)
		{
			yield return new UnityEngine.WaitForSeconds(0.5f);
            if (!particleSystem.IsAlive(true))
			{
				if(OnlyDeactivate)
				{
					#if UNITY_3_5
                    gameObject.SetActiveRecursively(false);
					#else
                    gameObject.SetActive(false);
					#endif
				}
				else
                    UnityEngine.Object.Destroy(gameObject);
				break;
			}
		}
	}
}

////////////////////////////////////////////////
public class CFX_AutodestructWhenNoChildren : UnityEngine.MonoBehaviour
{
	void Update ()
	{
        if (transform.GetChildCount() == 0)
            UnityEngine.Object.Destroy(gameObject);
	}
}

////////////////////////////////////////////////
public class CFX_ShurikenThreadFix : UnityEngine.MonoBehaviour
{
    UnityEngine.ParticleSystem[] systems;
    void Awake()
    {
        systems = GetComponentsInChildren<UnityEngine.ParticleSystem>();

        foreach (UnityEngine.ParticleSystem ps in systems)
        {
            ps.enableEmission = false;
        }
        StartCoroutine("WaitFrame");
    }
    System.Collections.IEnumerator WaitFrame()
    {
        yield return null;
        foreach (UnityEngine.ParticleSystem ps in systems)
        {
            ps.enableEmission = true;
            ps.Play(true);
        }
    }
}
