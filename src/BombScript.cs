/*
 * A bomb on the grid that starts its Blow coroutine as soon as it starts. Blow turns input off on
 * the Game singleton and posts a "Bomb" "active" event. It then runs timed colour and scale tweens
 * and spawns effect prefabs at its position. Next it posts a "Bomb" "node" event for each grid
 * cell within bombStrength of its location, posts "blown" with its own location, and destroys
 * itself. On destroy it also clears its own grid cell. The inspector arrays times, colors, scale,
 * selectedEffects and effectOffset are read in parallel by index.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class BombScript : BaseGridObject {

    /// <summary>
    /// Radius in cells: with 1, the blast covers up to a 3×3 block centred on the bomb.
    /// </summary>
    public uint bombStrength = 1;

    /// <summary>
    /// times[i] is the tween duration and the wait for step i.
    /// </summary>
    public float[] times;
    public Vector3[] scale;
    public Color[] colors;
    public GameObject[] selectedEffects;
    public Vector3[] effectOffset;

    // Use this for initialization
    public override void StartRoutine()
    {
        base.StartRoutine();
        MonoSingleton<EventManager>.instance.Register(ProcessEvent, "LevelStatus");
        // Mismatched lengths only warn, because Blow runs just as many steps as the shorter of the
        // two arrays.
        if (colors.Length != times.Length)
        {
            Debug.LogWarning("Colors.Length != times.length");
        }

        StartCoroutine("Blow");
    }

    public override EventManager.GameEvent ProcessEvent(String strEventType, Dictionary<String, String> dictData)
    {
        base.ProcessEvent(strEventType, dictData);
        switch (strEventType)
        {
            case "LevelStatus":
                if (dictData.ContainsKey("SubEvent"))
                {
                    switch (dictData["SubEvent"].ToLower())
                    {
                        case "destroyed":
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

    IEnumerator Blow()
    {
        MonoSingleton<Game>.instance.InputAllowed = false;
        MonoSingleton<EventManager>.instance.PostEvent("Bomb", "active");
        //Lerp from color to color, set sprite color like x seconds
        if (colors.Length > 0 && times.Length > 0)
        {
            // With 3 colours and 2 times, only 2 steps run.
            for (int i = 0; i < colors.Length && i < times.Length; ++i)
            {
                iTween.ColorTo(gameObject, colors[i], times[i]);
                // Scale entries are optional per step; steps without one only change colour.
                if (i < scale.Length)
                {
                    iTween.ScaleTo(gameObject, scale[i], times[i]);
                }
                // The wait is as long as the tweens, so each step finishes before the next one
                // starts.
                yield return new WaitForSeconds(times[i]);
            }   
        }

        //Grab the next worlds particles
        for (int i = 0; i < selectedEffects.Length; ++i)
        {
            GameObject newEffect = Instantiate(selectedEffects[i]) as GameObject;
            newEffect.transform.position = gameObject.transform.position;
            // Offsets are optional; effects without one spawn exactly at the bomb's position.
            if (i < effectOffset.Length)
            {
                newEffect.transform.position += effectOffset[i];
            }
        }

        SendExplosionRadiusMessages();

        // "Loc" here is "x,y" without parentheses, which StringToV2 also accepts.
        MonoSingleton<EventManager>.instance.PostEvent("Bomb", new Dictionary<String, String>() { {"SubEvent", "blown"}, {"Loc", Location.x + "," + Location.y}});
        Debug.Log("Bomb at " + Location);
        //Finally destroy me!
        DestroyObject(gameObject);
    }

    private void SendExplosionRadiusMessages()
    {
        // The strings are "x,y" cells already clipped to the grid bounds, and they include the
        // bomb's own cell.
        List<String> listNodes = MonoSingleton<Game>.instance.Grid.NodesAroundLocation(Location, bombStrength);
        foreach (String strGrid in listNodes)
        {
            MonoSingleton<EventManager>.instance.PostEvent ("Bomb", new Dictionary<String, String>() { {"SubEvent", "node"}, {"Loc", strGrid }});
        }
    }

    public override void OnDestroyRoutine()
    {
        base.OnDestroyRoutine();
        // Resets this bomb's cell to None and, through the NodeTypes setter, refreshes the type
        // counts.
        ClearGridNode();

        if (MonoSingleton<EventManager>.instance != null)
        {


            MonoSingleton<EventManager>.instance.Unregister(ProcessEvent, "LevelStatus");
        }
    }
}
