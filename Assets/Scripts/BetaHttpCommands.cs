/*
 * Posts beta-test feedback and signup data to a server as forms, and keeps any that fail in
 * per-type JSON-lines files for retry. On Start it loads those files into a queue, empties them,
 * and resends every queued message. Each CreateFormAndSend overload builds a form from the message
 * plus device data and hands it to the Send coroutine. Send picks the URL by the message's runtime
 * type and, on an error, appends the message back to its file through StoreMessageLocally.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;


public class BetaHttpCommands : MonoBehaviour
{
    private Queue<BetaMessage> storedMessages;
    /// <summary>
    /// Paths are looked up by the message's runtime type, so only these three types can be saved or
    /// loaded. Built on each use: the persistent path cannot be read while the component is constructed.
    /// </summary>
    Dictionary<System.Type, string> file_paths => new Dictionary<System.Type, string>()
    {
        { typeof(LevelFeedbackMessage), Application.persistentDataPath+"/LevelFeedbackMsgs.txt" },
        { typeof(SignupMessage), Application.persistentDataPath+"/SignupMsgs.txt" },
        { typeof(FinalFeedbackMessage), Application.persistentDataPath+"/FinalMsgs.txt" }
    };

    void Start()
    {
        // The queue must exist before the loaders run, since they enqueue into it.
        storedMessages = new Queue<BetaMessage>();
        // A Unity coroutine runs up to its first yield inside StartCoroutine, and each loader
        // yields only after reading its file, so all three files are loaded by the time the count
        // is checked below.
        StartCoroutine(LoadStoredMessages<LevelFeedbackMessage>());
        StartCoroutine(LoadStoredMessages<SignupMessage>());
        StartCoroutine(LoadStoredMessages<FinalFeedbackMessage>());
        if(storedMessages.Count > 0)
        {
            print("Sending old messages to server...");
            SendMessageQueue();
        }
    }

    public void CreateFormAndSend(LevelFeedbackMessage msg)
    {
        WWWForm form = new WWWForm();
        form = AddSystemDataToMessage(form);
        form.AddField("mapID", msg.MapID);
        form.AddField("numberOfMoves", msg.NumberOfMoves);
        form.AddField("gameTimeInLevel", msg.GameTimeInLevel.ToString());
        form.AddField("skipped", msg.LevelSkip.ToString());
        form.AddField("enjoyable", msg.Enjoyable);
        form.AddField("challenge", msg.Challenge);
        form.AddField("comment", msg.Comment);
        // Send runs as a coroutine, so this returns before the post finishes. The message travels
        // with the form so that a failed post can store it.
        StartCoroutine(Send(new HttpData { form = form, message = msg }));
    }

    public void CreateFormAndSend(SignupMessage msg)
    {
        WWWForm form = new WWWForm();
        form = AddSystemDataToMessage(form);
        form.AddField("email", msg.Email);
        form.AddField("gender", msg.Gender);
        form.AddField("gamerProfile", msg.GamerProfile);
        form.AddField("puzzlesPlayed", msg.HowManyPuzzlesPlayed);
        StartCoroutine(Send(new HttpData { form = form, message = msg }));
    }

    public void CreateFormAndSend(FinalFeedbackMessage msg)
    {
        WWWForm form = new WWWForm();
        form = AddSystemDataToMessage(form);
        // Each of the 38 answers goes into a field named after its own member, a1 through a38.
        form.AddField("a1", msg.a1);
        form.AddField("a2", msg.a2);
        form.AddField("a3", msg.a3);
        form.AddField("a4", msg.a4);
        form.AddField("a5", msg.a5);
        form.AddField("a6", msg.a6);
        form.AddField("a7", msg.a7);
        form.AddField("a8", msg.a8);
        form.AddField("a9", msg.a9);
        form.AddField("a10", msg.a10);
        form.AddField("a11", msg.a11);
        form.AddField("a12", msg.a12);
        form.AddField("a13", msg.a13);
        form.AddField("a14", msg.a14);
        form.AddField("a15", msg.a15);
        form.AddField("a16", msg.a16);
        form.AddField("a17", msg.a17);
        form.AddField("a18", msg.a18);
        form.AddField("a19", msg.a19);
        form.AddField("a20", msg.a20);
        form.AddField("a21", msg.a21);
        form.AddField("a22", msg.a22);
        form.AddField("a23", msg.a23);
        form.AddField("a24", msg.a24);
        form.AddField("a25", msg.a25);
        form.AddField("a26", msg.a26);
        form.AddField("a27", msg.a27);
        form.AddField("a28", msg.a28);
        form.AddField("a29", msg.a29);
        form.AddField("a30", msg.a30);
        form.AddField("a31", msg.a31);
        form.AddField("a32", msg.a32);
        form.AddField("a33", msg.a33);
        form.AddField("a34", msg.a34);
        form.AddField("a35", msg.a35);
        form.AddField("a36", msg.a36);
        form.AddField("a37", msg.a37);
        form.AddField("a38", msg.a38);
        StartCoroutine(Send(new HttpData { form = form, message = msg }));
    }

    IEnumerator Send(HttpData data)
    {
        // Sets the form content type only when the form has not already supplied one.
        if (!data.form.headers.ContainsKey("Content-Type"))
        {
            data.form.headers.Add("Content-Type", "application/x-www-form-urlencoded");
        }

        WWW w;
        // The URL is chosen by the message's runtime type, so a type missing from
        // BETA_FEEDBACK_URLS throws here.
        w = new WWW(GameConstants.BETA_FEEDBACK_URLS[data.message.GetType()], data.form);
        yield return w;

        print(w.text);
        // A non-empty error sends the message to disk, where the next Start picks it up and
        // resends it.
        if (!string.IsNullOrEmpty(w.error))
        {
            print(w.error);
            StoreMessageLocally(data.message);
        }
        else
        {
            print("Feedback was sent to server succesfully");
        }
    }

    void SendMessageQueue() {
        int msgCount = 0;
        // Each message goes back through its matching overload, so a resend that fails again is
        // appended to the file that was just emptied.
        foreach (var msg in storedMessages)
        {
            if (msg is LevelFeedbackMessage)
            {
                msgCount++;
                CreateFormAndSend((LevelFeedbackMessage)msg);
            }
            else if (msg is SignupMessage)
            {
                msgCount++;
                CreateFormAndSend((SignupMessage)msg);
            }
            else if (msg is FinalFeedbackMessage)
            {
                msgCount++;
                CreateFormAndSend((FinalFeedbackMessage)msg);
            }
        }
        print("Old messages sent: " + msgCount + " !");
        // Cleared after the loop, since changing the queue while enumerating it would throw; each
        // started send already holds its own message.
        storedMessages.Clear();
    }

    void StoreMessageLocally(BetaMessage msg)
    {
        try
        {
            // Append mode creates the file if needed and writes at its end; a type absent from
            // file_paths throws and lands in the catch below.
            var fs = new System.IO.FileStream(file_paths[msg.GetType()], System.IO.FileMode.Append, System.IO.FileAccess.Write);
            var content = JsonUtility.ToJson(msg);
            using (var sw = new System.IO.StreamWriter(fs))
            {
                // One JSON object per line, the format that LoadStoredMessages reads back line by
                // line.
                sw.WriteLine(content);
                sw.Close();
            }
            print("Message saved locally!");
        }
        catch (System.Exception)
        {
            print("Saving to local path failed!");
        }
    }

    /// <summary>
    /// Method to load all the stored data stored in path given in file_path variable
    /// </summary>
    IEnumerator LoadStoredMessages<T>() where T: BetaMessage
    {
        try
        {
            // FileMode.Open throws when no file exists yet; the catch reports it and nothing is
            // loaded for this type.
            System.IO.FileStream stream = new System.IO.FileStream(file_paths[typeof(T)], System.IO.FileMode.Open);
            System.IO.StreamReader sr = new System.IO.StreamReader(stream);
            using (sr)
            {
                string line;
                do
                {
                    line = sr.ReadLine();
                    // Lines that parse to null are skipped; the rest are deserialized as T and
                    // queued.
                    if (line != null && JsonUtility.FromJson<T>(line) != null)
                    {
                        storedMessages.Enqueue((T)JsonUtility.FromJson(line,typeof(T)));
                    }
                }
                while (line != null);
            }

            // FileMode.Create truncates the file after reading, so loaded messages leave the disk
            // and are held only in the queue until they are resent.
            System.IO.StreamWriter file = new System.IO.StreamWriter(new System.IO.FileStream(file_paths[typeof(T)], System.IO.FileMode.Create));
            file.Close();
        }
        catch(System.Exception e)
        {
            print("Loading unsent Level Feedback messages failed! ER:"+ e.Message);
        }
        
        yield return null;
    }

    WWWForm AddSystemDataToMessage(WWWForm form)
    {
        form.AddField("deviceID", GameConstants.playerDeviceID);
        form.AddField("deviceType", SystemInfo.deviceModel);
        form.AddField("buildVersion", GameConstants.VERSION);
        return form;
    }


    /// <summary>
    /// Pairs a form with its message so Send can choose the URL from the message type and save the
    /// message if the post fails.
    /// </summary>
    struct HttpData
    {
        public WWWForm form;
        public BetaMessage message;
    }
}
