/*
 * Shows the five most recent log messages in a 140-pixel strip at the bottom of the screen, each
 * prefixed with the game time. The queue is static, so all instances share it. Enabling registers
 * the callback and disabling clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Logger : MonoBehaviour
{

    private static Queue<string> queue = new Queue<string>(6);

    void OnEnable()
    {
        Application.RegisterLogCallback(this.HandleLog);
    }

	void OnDisable(){
		Application.RegisterLogCallback(null);
}
		
		

    void OnGUI()
    {
        GUILayout.BeginArea(new Rect(0, Screen.height - 140, Screen.width,140));
        foreach (string text in queue)
        {
            GUILayout.Label(text);
        }
        GUILayout.EndArea();
    }

    void HandleLog(string message, string stackTrace, LogType type)
    {
        queue.Enqueue(Time.time + " - " + message);
        // Dequeuing after the sixth enqueue keeps the count at five.
        if (queue.Count > 5) // keep the last five messages
        {
            queue.Dequeue();
        }
    }
}
