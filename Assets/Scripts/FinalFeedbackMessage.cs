/*
 * Holds a feedback payload as a BetaMessage subtype with 38 public fields: 18 ints defaulting to
 * -1 and 20 strings defaulting to String.Empty. It has no methods, so any reading, filling or
 * sending of these fields happens in other code.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class FinalFeedbackMessage : BetaMessage {
    /// <summary>
    /// A field that is never assigned keeps -1 or String.Empty, so it can be told apart from any
    /// non-negative number or non-empty text.
    /// </summary>
    public int a1 = -1;
    public string a2 = String.Empty;
    public int a3 = -1;
    public string a4 = String.Empty;
    public int a5 = -1;
    public string a6 = String.Empty;
    public int a7 = -1;
    public string a8 = String.Empty;
    public int a9 = -1;
    public string a10 = String.Empty;
    public int a11 = -1;
    public int a12 = -1;
    public int a13 = -1;
    public string a14 = String.Empty;
    public int a15 = -1;
    public string a16 = String.Empty;
    public string a17 = String.Empty;
    public int a18 = -1;
    public string a19 = String.Empty;
    public string a20 = String.Empty;
    public string a21 = String.Empty;
    public string a22 = String.Empty;
    public string a23 = String.Empty;
    public string a24 = String.Empty;
    public int a25 = -1;
    public int a26 = -1;
    public int a27 = -1;
    public int a28 = -1;
    public string a29 = String.Empty;
    public int a30 = -1;
    public int a31 = -1;
    public string a32 = String.Empty;
    public int a33 = -1;
    public string a34 = String.Empty;
    public string a35 = String.Empty;
    public int a36 = -1;
    public string a37 = String.Empty;
    public string a38 = String.Empty;
}
