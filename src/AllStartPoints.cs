using UnityEngine;

public class AllStartPoints : MonoBehaviour
{
    private static AllStartPoints _instance;

    public static AllStartPoints Instance
    {
        get { return _instance; }
    }

    public StartPoint[] startPoint;
    
    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }

        // Awake assigns the singleton only when none exists, then marks every StartPoint in the
        // scene as free.
        startPoint = FindObjectsOfType<StartPoint>();

        foreach (StartPoint point in startPoint)
        {
            point.empty = true; 
        }
        
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
