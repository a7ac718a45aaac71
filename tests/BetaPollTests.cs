/*
 * Boots the game with the beta polls shown and answers the signup, level feedback and final
 * feedback forms by script. The checks cover both the screens and the HTTP posts, which RunOnline
 * collects into a list. Runs sharing a data folder carry the signup state and the save between
 * boots. The last test first boots without RunOnline, so the signup is stored in a file that the
 * next online boot sends and empties.
 */
using Xunit;
using static GameProcess;

/// <summary>The beta polls (HIDE_BETA_POLLS false), each through a boot of the game, the beta-server stand-in receiving the forms.</summary>
public class BetaPollTests
{
    /// <summary>
    /// Every boot here gets this setting so that the polls are shown.
    /// </summary>
    const string Polls = "HIDE_BETA_POLLS=False";
    // The menu is up after 3 s and sends a first start-up on to the signup form.
    const string Signup = "wait 3\nclick GenderRB2\nclick GamerRB1\ntype EmailInput tester@example.org\n"
        + "type gamesPlayedInput 12\nclick ContinueButton\nwait 2\n";

    [Fact]
    public void SignupKeepsItsFormOpenUntilEveryMandatoryFieldIsFilledThenPostsItAndGoesToTheMenu()
    {
        string data = GameProcess.NewDataFolder();
        var posts = new List<string>();
        // With the email 'tester@example', Continue stays locked (screen 0). Once the email is
        // fixed, emptying the played-games field locks it again (1). Only with both fields filled
        // does Continue post and reach the menu (2).
        string output = RunOnline("wait 3\nclick GenderRB2\nclick GamerRB1\n"
            + "type gamesPlayedInput 12\ntype EmailInput tester@example\nclick ContinueButton\nshow\n"
            + "type EmailInput tester@example.org\ntype gamesPlayedInput\nclick ContinueButton\nshow\n"
            + "type gamesPlayedInput 12\nclick ContinueButton\nwait 2\nshow\n", data, posts, Polls);
        Assert.Contains("state SIGNUP_MENU", Screens(output, 0));
        Assert.Contains("ContinueButton [button, locked]", Screens(output, 0));
        Assert.Contains("state SIGNUP_MENU", Screens(output, 1));
        Assert.Contains("ContinueButton [button, locked]", Screens(output, 1));
        Assert.Contains("state MENU_MAIN", Screens(output, 2));
        // Exactly one post, so the clicks on the locked button sent nothing.
        string post = Assert.Single(posts);
        Assert.StartsWith("POST /betatesters/ ", post);
        // The radio choices GenderRB2 and GamerRB1 arrive as 'Man' and 'Casual'.
        Assert.Contains("\"email\":\"tester@example.org\",\"gender\":\"Man\",\"gamerProfile\":\"Casual\",\"puzzlesPlayed\":\"12\"", post);

        // A second boot on the same folder goes straight to the menu, and the signup is not asked
        // again.
        output = GameProcess.Run("wait 3\nshow\n", data, null, Polls);
        Assert.Contains("state MENU_MAIN", Screens(output, 0));
        Assert.DoesNotContain("SignupBackground", output);
    }

    [Fact]
    public void LevelFeedbackFollowsAWonLevelOncePerMapAndPostsItsRatingsAndComment()
    {
        // A save past signup whose star 1 is solved and whose map 1 (the first of star 1) already has feedback.
        string player = "{\"adventureStarted\":true,\"currentStarIndex\":1,\"galaxiesOwned\":[0],\"solvedMaps\":[{\"starIndex\":1,\"solvedMaps\":6}],"
            + "\"seenTutorials\":[1000,1001,1002,1004],\"feedbackGivenByMapID\":[1]}";
        string data = DataWithSave(new[] { "firstStartup", "i", "1" }, new[] { "playerdata", "s", player });
        var posts = new List<string>();
        // Map 1's ID is already in feedbackGivenByMapID, so winning it with D loads map 2 with no
        // form (screen 0). Winning map 2 opens the form (1). With only the challenge rating
        // picked, Continue stays locked (2). Once the enjoyable rating and a comment are added, it
        // posts and map 3 plays on (3).
        string output = RunOnline("wait 3\nclick ContinueAdventureButton\nwait 2\nclick star_1\nwait 4\n"
            + "click PlayButton\nwait 3\nkey D\nwait 6\nshow\ntap -1 0\nwait 1\nkey D\nwait 6\nshow\nclick ChallengeRB2\nshow\n"
            + "click EnjoyableRB4\ntype CommentInput too easy\nclick ContinueButton\nwait 3\nshow\nquit\n", data, posts, Polls);
        // Replay: map 1 is won and map 2 loads without a feedback form; map 2 won opens it.
        Assert.Contains("state GAME_REGULAR", Screens(output, 0));
        Assert.Contains("Load game with Star: 1 Map: 1", output);
        Assert.Contains("state GAME_LEVEL_FEEDBACK", Screens(output, 1));
        Assert.Contains("LevelFeedbackPanel(Clone)/ContinueButton [button, locked]", Screens(output, 2));
        Assert.Contains("state GAME_REGULAR", Screens(output, 3));
        Assert.Contains("Load game with Star: 1 Map: 2", output);
        string post = Assert.Single(posts);
        Assert.StartsWith("POST /levelfeedback/ ", post);
        // The post names map 2, the map just won, with its move count.
        Assert.Contains("\"mapID\":\"2\",\"numberOfMoves\":\"2\"", post);
        Assert.Contains("\"enjoyable\":\"4\",\"challenge\":\"2\",\"comment\":\"too easy\"", post);
        // Map 2 joins map 1 in the saved list, so its form is not offered again.
        Assert.Contains("\"feedbackGivenByMapID\":[1,2]", SavedPref(data, "playerdata"));
    }

    [Fact]
    public void FinalFeedbackStepsItsPagesThenPostsEveryPagesAnswersAndTheAskScreenSaysYouCanExit()
    {
        var posts = new List<string>();
        // After signup, Quit on the menu asks for final feedback, and Yes opens the pages. The
        // first page has Next but no Previous (screen 1). Finish is offered only on page 17,
        // without Next (4).
        string output = RunOnline(Signup + "click QuitButton\nwait 1.5\nshow\n"
            + "click CG_AskForFinalFeedback/YesButton\nwait 1.5\nshow\n"
            + "click NextButton\nclick OverallPuzzlesRadioButtons/3\ntype PuzzlesInput fine\n"
            + "click NextButton\nclick NextButton\nclick NextButton\nclick NextButton\nclick NextButton\nclick NextButton\nshow\n"
            + "click PreviousButton\nshow\nclick NextButton\nclick NextButton\nclick NextButton\nclick NextButton\n"
            + "click RecommendRadioButtons/4\nshow\nclick FinishButton\nwait 1.5\nshow\n", null, posts, Polls);
        Assert.Contains("state ASK_FOR_FINAL_FEEDBACK", Screens(output, 0));
        Assert.Contains("state GAME_FINAL_FEEDBACK", Screens(output, 1));
        Assert.Contains("FinalBackground(Clone)/NextButton [button]", Screens(output, 1));
        Assert.DoesNotContain("PreviousButton", Screens(output, 1));
        // Page 6 goes on to page 14, and Previous from there goes back to page 6.
        Assert.Contains("FFPages/Page14/", Screens(output, 2));
        Assert.Contains("FFPages/Page6/", Screens(output, 3));
        Assert.DoesNotContain("FFPages/Page14/", Screens(output, 3));
        Assert.Contains("FFPages/Page17/", Screens(output, 4));
        Assert.Contains("FinishButton [button]", Screens(output, 4));
        Assert.DoesNotContain("NextButton", Screens(output, 4));
        Assert.Contains("state ASK_FOR_FINAL_FEEDBACK", Screens(output, 5));
        Assert.Contains("GameResultText \"You can now exit the game\"", Screens(output, 5));
        Assert.Contains("NoButton/Text \"Exit\"", Screens(output, 5));
        Assert.DoesNotContain("YesButton", Screens(output, 5));
        // Other posts, such as the signup's, are made in the same run, so only the final-feedback
        // post is picked.
        string post = Assert.Single(posts, p => p.StartsWith("POST /finalfeedback/ "));
        // Radio 3 and the text 'fine' become a1 and a2, a question left unanswered is sent as -1,
        // and the recommend radio 4 becomes a36.
        Assert.Contains("\"a1\":\"3\",\"a2\":\"fine\",\"a3\":\"-1\"", post);
        Assert.Contains("\"a36\":\"4\"", post);
    }

    [Fact]
    public void AMessageThatFailsToSendIsStoredAndSentAtTheNextStart()
    {
        string data = GameProcess.NewDataFolder();
        // This boot is not online, so the signup can't be sent and is written to SignupMsgs.txt,
        // with its field stored under 'Email'.
        GameProcess.Run(Signup, data, null, Polls);
        string stored = File.ReadAllText(Path.Combine(data, "SignupMsgs.txt"));
        Assert.Contains("\"Email\":\"tester@example.org\"", stored);

        var posts = new List<string>();
        // One second of the next online boot is enough to send the stored message and empty the
        // file.
        string output = RunOnline("wait 1\n", data, posts, Polls);
        Assert.Contains("Old messages sent: 1 !", output);
        string post = Assert.Single(posts);
        Assert.StartsWith("POST /betatesters/ ", post);
        Assert.Contains("\"email\":\"tester@example.org\"", post);
        Assert.Equal("", File.ReadAllText(Path.Combine(data, "SignupMsgs.txt")));
    }
}
