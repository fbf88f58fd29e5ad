/*
 * Base behaviour for objects that sit on the game grid. It holds a grid cell location, registers
 * with the EventManager singleton for "LevelStatus" events when started, and unregisters when
 * destroyed. A "destroyed" sub-event only sets a flag, and the object is then removed on its next
 * UpdateRoutine call rather than inside the event callback. Unity's Start, Update and OnDestroy
 * just call the virtual Routine methods, so subclasses override those and call the base versions
 * to keep registration paired. Initialize reads the cell from a "Loc" string such as "(3,4)".
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

public class BaseGridObject : MonoBehaviour {
    private Vector2 m_v2Location = Vector2.zero;

    public Vector2 Location
    {
        get
        {
            return m_v2Location;
        }
        set
        {
            m_v2Location = value;
        }
    }

	// Use this for initialization
	void Start () {
        // Start call through so that calls are the same
        StartRoutine();
	}

    public virtual void StartRoutine()
    {
        MonoSingleton<EventManager>.instance.Register(ProcessEvent, "LevelStatus");
    }
	
    public virtual void Initialize(Dictionary<String, string> dictParams) 
    {
        // Without "Loc" the location keeps its default of (0,0) and only an error is logged.
        if (dictParams.ContainsKey("Loc"))
        {
            Vector2 position = StringToV2(dictParams["Loc"]);
            m_v2Location.x = position.x;
            m_v2Location.y = position.y;
        }
        else
        {
            Debug.LogError("ContainerScript requires a \"Loc\" setting.");
        }
    }

    public virtual EventManager.GameEvent ProcessEvent(String strEventType, Dictionary<String, String> dictData)
    {
        switch(strEventType)
        {
            case "LevelStatus":
                if (dictData.ContainsKey ("SubEvent"))
                {
                    switch (dictData["SubEvent"].ToLower())
                    {
                        case "destroyed":
                            // Only a flag is set here; UpdateRoutine acts on it.
                            m_bDestroy = true;
                            break;
                        default:
                            break;
                    }
                }
                break;
            default:
                break;
        }
        return null;
    }

    private bool m_bDestroy = false;

	// Update is called once per frame
	void Update () {
        // Call throug so calles are the same
        UpdateRoutine();
	}

    public virtual void UpdateRoutine()
    {
        if (m_bDestroy)
        {
            DestroyObject(gameObject);
            // The flag is reset so the destroy call is not repeated on later frames before Unity
            // removes the object.
            m_bDestroy = false;
        }
    }

    protected Vector2 StringToV2(String strVector2)
    {
        Vector2 res;
        // Only the first '(' and the first ')' are removed, so "(3.5,2)" becomes "3.5,2", giving x
        // = 3.5 and y = 2.
        int iPos = strVector2.IndexOf('(');
        if (iPos >= 0)
        {
            strVector2 = strVector2.Remove(iPos, 1);
        }
        iPos = strVector2.IndexOf(')');
        if (iPos >= 0)
        {
            strVector2 = strVector2.Remove(iPos, 1);
        }
        // If there is no comma, IndexOf returns -1 and Substring throws, so "Loc" values must
        // contain one.
        string strVal = strVector2.Substring(0, strVector2.IndexOf(','));
        // Invariant culture makes '.' the decimal separator whatever the machine's locale is.
        res.x = (float) double.Parse(strVal, CultureInfo.InvariantCulture);
        strVal = strVector2.Substring(strVector2.IndexOf(',') + 1);
        res.y = (float) double.Parse(strVal, CultureInfo.InvariantCulture);
        return res;
    }

    protected void ClearGridNode()
    {
        // The NodeTypes array is fetched, edited and assigned back so that the setter recounts
        // node types and posts "gridchange". Location is truncated to int to pick the cell.
        if (MonoSingleton<Game>.instance != null)
        {
            Game.eNodeTypes[][] eTypes = MonoSingleton<Game>.instance.Grid.NodeTypes;
            eTypes[(int)Location.x][(int)Location.y] = Game.eNodeTypes.None;
            MonoSingleton<Game>.instance.Grid.NodeTypes = eTypes;
        }
    }

    void OnDestroy()
    {
        OnDestroyRoutine();
    }

    public virtual void OnDestroyRoutine()
    {
        // The check skips unregistering when no EventManager instance is returned.
        if (MonoSingleton<EventManager>.instance != null)
        {
            MonoSingleton<EventManager>.instance.Unregister(ProcessEvent, "LevelStatus");
        }
    }
}
