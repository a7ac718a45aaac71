/*
 * Types a text component's message out one character at a time. Start picks the message: the intro
 * tutorial text when the galaxy map is showing and star 1 is not yet solved, and otherwise the
 * text already in the component. It then clears the component and starts typing. SetMessage
 * changes the text for later passes, and setting beginCoroutine starts another pass on the next
 * frame.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class AutoTypeText : MonoBehaviour {

    public bool loop;
    public bool beginCoroutine;
    public float letterPause = 0.2f;

    private bool playedOnce;
    private string message;
    private Text textComp;

    void Start ()
    {
        this.textComp = gameObject.GetComponent<Text>();

        if (GameStateManager.currentState == GameState.GALAXY_MAP
            && !WorldScript.instance.playerData.IsStarSolved(1))
        {
            this.message = GameConstants.INTRO_TUTORIAL_TEXT;
        }
        else
        {
            this.message = this.textComp.text;
        }

        this.textComp.text = string.Empty;

        StartCoroutine(TypeText());
        this.playedOnce = true;
    }

    public void SetMessage(string msg)
    {
        this.message = msg;
    }

    public Text GetTextComponent()
    {
        return this.textComp;
    }

    public bool IsStartCoroutinePlayed()
    {
        return this.playedOnce;
    }

    /// <summary>
    /// Each letter waits one frame plus letterPause. A finished pass waits one second, then either
    /// ends or, when looping, clears the text and types it again.
    /// </summary>
    IEnumerator TypeText()
    {
        bool goThrough = true;

        while (goThrough)
        {
            foreach (char letter in message.ToCharArray())
            {
                textComp.text = textComp.text+letter;
                yield return 0;
                yield return new WaitForSeconds(letterPause);
            }

            yield return new WaitForSeconds(1);

            if (!loop)
                goThrough = false;
            else
                textComp.text = string.Empty;
        }
    }

    void Update()
    {
        if (beginCoroutine)
        {
            beginCoroutine = false;
            StartCoroutine(TypeText());
        }        
    }   
}
