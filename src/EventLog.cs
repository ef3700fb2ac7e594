/*
 * Keeps a rolling list of event messages in one UI text, each with its own alpha that the server
 * lowers over time until the line disappears. AddEvent and the fade loop both rebuild the text
 * through UpdateDisplayText, which sets the server's text and sends the same string to clients.
 * The events and alphas lists stay index-aligned, so entry i of one belongs to entry i of the
 * other.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

public class EventLog : NetworkBehaviour {
    [SerializeField]
    private int capacity;
    [Range(0,255), SerializeField]
    private int startingTransparency;
    [SerializeField]
    private int fadeDropAmount;
    [SerializeField]
    private float fadeDropRate;
    private List<string> events;
    private List<int> alphas;
    [SerializeField]
    private Text display_Txt;

    private void Start() {
        events = new List<string>();
        alphas = new List<int>();
        if (isServer) {
            StartCoroutine(FadeOff());
        }
    }

    /// <summary>
    /// Every fadeDropRate seconds each alpha drops by fadeDropAmount; with 255 and 51 a line lasts
    /// five ticks, reaching 0 on the fifth and being dropped.
    /// </summary>
    private IEnumerator FadeOff() {
        while (true) {
            yield return new WaitForSeconds(fadeDropRate);
            for (int i = alphas.Count - 1; i >= 0; i--) {
                alphas[i] = alphas[i] - fadeDropAmount;
                if (alphas[i] <= 0) {
                    alphas.Remove(alphas[i]);
                    events.Remove(events[i]);
                }
            }
            UpdateDisplayText();
        }
    }

    public void AddEvent(string x) {
        if (events.Count == capacity) {
            events.Remove(events[0]); // remove the oldest event if log is at capacity
            alphas.Remove(alphas[0]);
        }
        events.Add(x); // add the message
        alphas.Add(startingTransparency); // default transparency
        UpdateDisplayText();
    }

    private void UpdateDisplayText() {
        string final = "";
        for (int i = 0; i < events.Count; i++) {
            string x = events[i];
            int alpha = alphas[i];
            // With x2, 200 becomes c8, so the tag reads #ffffffc8.
            string a = alpha.ToString("x2"); // switch alpha to a hex string
            final += string.Format("<color=#ffffff{0}>{1}</color>\n", a, x); // format the text with a transparency
        }
        display_Txt.text = final;
        Rpc_UpdateDisplayText(final);
    }

    [ClientRpc]
    private void Rpc_UpdateDisplayText(string txt) {
        display_Txt.text = txt;
    }

}
