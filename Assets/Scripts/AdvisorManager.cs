/*
 * Holds a fixed table of advisor lines grouped by character, picks the ones whose star and galaxy
 * conditions match the player's current position, and turns them into timed sentences for display.
 * GetAdvisorTexts must be called first: it filters the table into advisorTexts, stamps the current
 * game time and resets the running time offset. GenerateRandomList then works on that filtered
 * list, and AddItemToTextList gives each sentence a start and end time that grows as sentences are
 * appended. CheckTextConditionType reads the current galaxy and star from
 * WorldScript.instance.playerData on every call, so the results follow the player's progress.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// General purpose class to manage the Advisors.
/// Advisors are statements displayed in the tutorial page.
/// They are displayed under certain conditions and at certain time
/// </summary>
public class AdvisorManager
{
    /// <summary>
    /// Advisor lines keyed by character. Each AdvisorText may hold several sentences, which are
    /// scheduled one after another in list order, and its conditionList decides whether the entry
    /// is eligible.
    /// </summary>
    protected Dictionary<Character, List<AdvisorText>> AdvisorTextCollection;
    public bool hasAdvisorText = false;
    public Dictionary<int, TextToShow> textToShowCollection;


    private List<AdvisorText> advisorTexts;
    /// <summary>
    /// Game time passed to the last GetAdvisorTexts call; every start and end time produced by
    /// AddItemToTextList is offset from it.
    /// </summary>
    private float currentTime = 0;
    /// <summary>
    /// Seconds of delay added before the sentences of an AdvisorText whose topic is COMMENT.
    /// </summary>
    private float commentTime = 45f;
    /// <summary>
    /// Seconds of delay added before the sentences of an AdvisorText whose topic is ANY; any other
    /// topic also gets 15 through the fallback in AddItemToTextList.
    /// </summary>
    private float speechTime = 15f;
    /// <summary>
    /// Running offset in seconds from currentTime. It only grows while sentences are added and is
    /// reset to 0 only by GetAdvisorTexts, so a second GenerateRandomList call without a new
    /// GetAdvisorTexts schedules its sentences after the first batch.
    /// </summary>
    private float totalTextTime = 0;

    /// <summary>
    /// Builds the whole table in code. Dictionary.Add throws on a repeated key, so each Character
    /// may be added only once here. In every entry starStart and starEnd are inclusive bounds and
    /// galaxyNumber is a minimum, as tested in CheckTextConditionType.
    /// </summary>
    public AdvisorManager()
    {
        AdvisorTextCollection = new Dictionary<Character, List<AdvisorText>>();
        AdvisorTextCollection.Add(Character.AYUMI,
            new List<AdvisorText>{
                new AdvisorText
                {
                    // The character field repeats the dictionary key; GetAdvisorTexts selects
                    // entries by key, not by this field.
                    character = Character.AYUMI,
                    topic = TextTopic.ANY,
                    text = new List<string>{ "Swipe the screen to move the charge"},
                    conditionList =new List<TextShowConditions>{
                        new TextShowConditions {
                            // starStart and starEnd are both 1, so this line matches at star index
                            // 1 only; with galaxyNumber 0 the galaxy test passes for any galaxy of
                            // 0 or more.
                            type = TextConditionType.STAR_AND_GALAXY_DEPENDANT,
                            galaxyNumber = 0,
                            starStart = 1,
                            starEnd = 1
                        }
                    }
                },

                new AdvisorText
                {
                    character = Character.AYUMI,
                    topic = TextTopic.ANY,
                    text = new List<string>{ "This reminds me of the time we were harvesting gamma rays at the Pacific Ocean with my Otoosan.",
                                            "On a ship full of scientists just like now.",
                                            "I always wanted to return to the continent as quickly as possible.",
                                            "I have the same feeling now, so let's do this quickly so that we can return to Earth." },
                    conditionList =new List<TextShowConditions>{
                        new TextShowConditions {
                            // Matches any star index from 4 through 1000 in galaxy 0 or later; for
                            // example star 7 passes because 4 <= 7 <= 1000.
                            type = TextConditionType.STAR_AND_GALAXY_DEPENDANT,
                            galaxyNumber = 0,
                            starStart = 4,
                            starEnd = 1000
                        }
                    }
                },

                 new AdvisorText
                {
                    character = Character.AYUMI,
                    topic = TextTopic.ANY,
                    text = new List<string>{ "I did my PhD on fusion propulsion", "and designed the engine for our ship." , "I guess that was my winning ticket for this voyage."},
                    conditionList =new List<TextShowConditions>{
                        new TextShowConditions {
                            type = TextConditionType.STAR_AND_GALAXY_DEPENDANT,
                            galaxyNumber = 0,
                            starStart = 5,
                            starEnd = 1000
                        }
                    }
                },

                new AdvisorText
                {
                    character = Character.AYUMI,
                    topic = TextTopic.ANY,
                    text = new List<string>{ "So far there appears to be no effect for either the ship or the crew from using the portals."},
                    conditionList =new List<TextShowConditions>{
                        new TextShowConditions {
                            // Starts at star 2, so at star 5 this entry and the ones starting at
                            // stars 4 and 5 all match together and compete in GenerateRandomList.
                            type = TextConditionType.STAR_AND_GALAXY_DEPENDANT,
                            galaxyNumber = 0,
                            starStart = 2,
                            starEnd = 1000
                        }
                    }
                },

                new AdvisorText
                {
                    character = Character.AYUMI,
                    topic = TextTopic.ANY,
                    text = new List<string>{ "Seems like going home is always further and further away."},
                    conditionList =new List<TextShowConditions>{
                        new TextShowConditions {
                            // From star 10 on, this entry joins the earlier open-ended Ayumi
                            // entries starting at stars 2, 4, 5 and 6.
                            type = TextConditionType.STAR_AND_GALAXY_DEPENDANT,
                            galaxyNumber = 0,
                            starStart = 10,
                            starEnd = 1000
                        }
                    }
                },

                new AdvisorText
                {
                    character = Character.AYUMI,
                    topic = TextTopic.ANY,
                    text = new List<string>{ "Focusing on technology helps to keep my mind occupied."},
                    conditionList =new List<TextShowConditions>{
                        new TextShowConditions {
                            // From star 6 the ANY-keyed entries, which also start at 6, join the
                            // candidates as well.
                            type = TextConditionType.STAR_AND_GALAXY_DEPENDANT,
                            galaxyNumber = 0,
                            starStart = 6,
                            starEnd = 1000
                        }
                    }
                },

                new AdvisorText
                {
                    character = Character.AYUMI,
                    topic = TextTopic.ANY,
                    text = new List<string>{ "Historically militaries have sacrificied almost anything to avoid total loss."},
                    conditionList =new List<TextShowConditions>{
                        new TextShowConditions {
                            // Star 13 only; with the next entry, two Ayumi lines match at star 13
                            // in addition to the open-ended ones starting at 2, 4, 5, 6 and 10.
                            type = TextConditionType.STAR_AND_GALAXY_DEPENDANT,
                            galaxyNumber = 0,
                            starStart = 13,
                            starEnd = 13
                        }
                    }
                },

                new AdvisorText
                {
                    character = Character.AYUMI,
                    topic = TextTopic.ANY,
                    text = new List<string>{ "Both the effort and the technology required to mine a core of a planet are immense."},
                    conditionList =new List<TextShowConditions>{
                        new TextShowConditions {
                            type = TextConditionType.STAR_AND_GALAXY_DEPENDANT,
                            galaxyNumber = 0,
                            starStart = 13,
                            starEnd = 13
                        }
                    }
                },

            }
        );
        // Fernao's entries are stored, but GetAdvisorTexts walks only the AYUMI and ANY keys, so
        // that method never collects any of these.
        AdvisorTextCollection.Add(Character.FERNAO,
            new List<AdvisorText>{
                new AdvisorText
                {
                    character = Character.FERNAO,
                    topic = TextTopic.ANY,
                    text = new List<string>{ "To understand what's going on in this galaxy, we must understand its history, and to keep our minds open for the futurE."},
                    conditionList =new List<TextShowConditions>{
                        new TextShowConditions {
                            type = TextConditionType.STAR_AND_GALAXY_DEPENDANT,
                            galaxyNumber = 0,
                            starStart = 6,
                            starEnd = 1000
                        }
                    }
                },

                new AdvisorText
                {
                    character = Character.FERNAO,
                    topic = TextTopic.ANY,
                    text = new List<string>{ "But first we need to solve these puzzles.",
                                            "Great analytical skills and attention to detail wouldn't do any harm here. Cryptanalyst?"},
                    conditionList =new List<TextShowConditions>{
                        new TextShowConditions {
                            type = TextConditionType.STAR_AND_GALAXY_DEPENDANT,
                            galaxyNumber = 0,
                            starStart = 6,
                            starEnd = 1000
                        }
                    }
                },

                new AdvisorText
                {
                    character = Character.FERNAO,
                    topic = TextTopic.ANY,
                    text = new List<string>{ "I always tend to be so rough and direct with technical things, that's why I need your help."},
                    conditionList =new List<TextShowConditions>{
                        new TextShowConditions {
                            type = TextConditionType.STAR_AND_GALAXY_DEPENDANT,
                            galaxyNumber = 0,
                            starStart = 6,
                            starEnd = 1000
                        }
                    }
                },

                new AdvisorText
                {
                    character = Character.FERNAO,
                    topic = TextTopic.ANY,
                    text = new List<string>{ "Are you cryptanalysts always so silent and focused on work?" },
                    conditionList =new List<TextShowConditions>{
                        new TextShowConditions {
                            type = TextConditionType.STAR_AND_GALAXY_DEPENDANT,
                            galaxyNumber = 0,
                            starStart = 6,
                            starEnd = 1000
                        }
                    }
                },

                new AdvisorText
                {
                    character = Character.FERNAO,
                    topic = TextTopic.ANY,
                    text = new List<string>{ "You remind me of one very introverted ethnic group far far in the north."},
                    conditionList =new List<TextShowConditions>{
                        new TextShowConditions {
                            type = TextConditionType.STAR_AND_GALAXY_DEPENDANT,
                            galaxyNumber = 0,
                            starStart = 6,
                            starEnd = 1000
                        }
                    }
                },

                new AdvisorText
                {
                    character = Character.FERNAO,
                    topic = TextTopic.ANY,
                    text = new List<string>{ "Sorry for thinking out loud, it's another bad habit of mine."},
                    conditionList =new List<TextShowConditions>{
                        new TextShowConditions {
                            type = TextConditionType.STAR_AND_GALAXY_DEPENDANT,
                            galaxyNumber = 0,
                            starStart = 6,
                            starEnd = 1000
                        }
                    }
                },

                new AdvisorText
                {
                    character = Character.FERNAO,
                    topic = TextTopic.COMMENT,
                    text = new List<string>{ "I'm going to go and have a glass of wine while you play."},
                    conditionList =new List<TextShowConditions>{
                        new TextShowConditions {
                            type = TextConditionType.STAR_AND_GALAXY_DEPENDANT,
                            galaxyNumber = 0,
                            starStart = 6,
                            starEnd = 1000
                        }
                    }
                },

                new AdvisorText
                {
                    character = Character.FERNAO,
                    topic = TextTopic.COMMENT,
                    text = new List<string>{ "Wow you have almost solved it."},
                    conditionList =new List<TextShowConditions>{
                        new TextShowConditions {
                            type = TextConditionType.STAR_AND_GALAXY_DEPENDANT,
                            galaxyNumber = 0,
                            starStart = 6,
                            starEnd = 1000
                        },
                    }
                },

                new AdvisorText
                {
                    character = Character.FERNAO,
                    topic = TextTopic.COMMENT,
                    text = new List<string>{ "So close..."},
                    conditionList =new List<TextShowConditions>{
                        new TextShowConditions {
                            type = TextConditionType.STAR_AND_GALAXY_DEPENDANT,
                            galaxyNumber = 0,
                            starStart = 6,
                            starEnd = 1000
                        },
                    }
                },

                new AdvisorText
                {
                    character = Character.FERNAO,
                    topic = TextTopic.ANY,
                    text = new List<string>{ "Did you know that telling truth is appreciated only among a minority of earth's cultures.",
                                            "While telling a convenient version of the truth is seen to maintain harmony."},
                    conditionList =new List<TextShowConditions>{
                        new TextShowConditions {
                            type = TextConditionType.STAR_AND_GALAXY_DEPENDANT,
                            galaxyNumber = 0,
                            starStart = 6,
                            starEnd = 1000
                        }
                    }
                },

                new AdvisorText
                {
                    character = Character.FERNAO,
                    topic = TextTopic.ANY,
                    text = new List<string>{ "I wonder which version of the truth the portal builders held the most important."},
                    conditionList =new List<TextShowConditions>{
                        new TextShowConditions {
                            type = TextConditionType.STAR_AND_GALAXY_DEPENDANT,
                            galaxyNumber = 0,
                            starStart = 6,
                            starEnd = 1000
                        }
                    }
                },

                new AdvisorText
                {
                    character = Character.FERNAO,
                    topic = TextTopic.ANY,
                    text = new List<string>{ "Why do you think they chose us?", 
                                             "I can understand the captain, she found the signal",
                                             "Perhaps even you",
                                             "and Ayumi is the best expert on fusion engines",
                                             "but why the doctor?"},

                    conditionList =new List<TextShowConditions>{
                        new TextShowConditions {
                            type = TextConditionType.STAR_AND_GALAXY_DEPENDANT,
                            galaxyNumber = 0,
                            starStart = 10,
                            starEnd = 1000
                        }
                    }
                },

                new AdvisorText
                {
                    character = Character.FERNAO,
                    topic = TextTopic.ANY,
                    text = new List<string>{ "I haven't faced such an enigma since solving the mystery of the Nazca lines."},
                    conditionList =new List<TextShowConditions>{
                        new TextShowConditions {
                            type = TextConditionType.STAR_AND_GALAXY_DEPENDANT,
                            galaxyNumber = 0,
                            starStart = 10,
                            starEnd = 1000
                        }
                    }
                },
            }
        );
        // Entries under the ANY key are collected by GetAdvisorTexts together with Ayumi's.
        AdvisorTextCollection.Add(Character.ANY,
            new List<AdvisorText>{
                new AdvisorText
                {
                    character = Character.ANY,
                    topic = TextTopic.ANY,
                    text = new List<string>{ "I wonder how They did all this." },
                    conditionList =new List<TextShowConditions>{
                        new TextShowConditions {
                            // STAR_DEPENDANT tests only the star range; galaxyNumber is set, but
                            // CheckTextConditionType ignores it for this type.
                            type = TextConditionType.STAR_DEPENDANT,
                            galaxyNumber = 0,
                            starStart = 6,
                            starEnd = 1000
                        }
                    }
                },

                new AdvisorText
                {
                    character = Character.ANY,
                    topic = TextTopic.ANY,
                    text = new List<string>{ "Why did they build a device this sophisticated and then abandon it?", "What led to their disappearance?", "And where are they now?" },
                    conditionList =new List<TextShowConditions>{
                        new TextShowConditions {
                            type = TextConditionType.STAR_DEPENDANT,
                            galaxyNumber = 0,
                            starStart = 6,
                            starEnd = 1000
                        }
                    }
                },

                new AdvisorText
                {
                    character = Character.ANY,
                    topic = TextTopic.COMMENT,
                    text = new List<string>{ "Keep up the good work, cryptanalyst." },
                    conditionList =new List<TextShowConditions>{
                        new TextShowConditions {
                            // COMMENT topic: AddItemToTextList adds commentTime (45 s) rather than
                            // speechTime (15 s) before this sentence.
                            type = TextConditionType.STAR_DEPENDANT,
                            galaxyNumber = 0,
                            starStart = 6,
                            starEnd = 1000
                        }
                    }
                },

                new AdvisorText
                {
                    character = Character.ANY,
                    topic = TextTopic.COMMENT,
                    text = new List<string>{ "Can you apply the same technique as in the previous puzzle?" },
                    conditionList =new List<TextShowConditions>{
                        new TextShowConditions {
                            type = TextConditionType.STAR_DEPENDANT,
                            galaxyNumber = 0,
                            starStart = 6,
                            starEnd = 1000
                        }
                    }
                },

                new AdvisorText
                {
                    character = Character.ANY,
                    topic = TextTopic.COMMENT,
                    text = new List<string>{ "I think you are close." },
                    conditionList =new List<TextShowConditions>{
                        new TextShowConditions {
                            type = TextConditionType.STAR_DEPENDANT,
                            galaxyNumber = 0,
                            starStart = 6,
                            starEnd = 1000
                        }
                    }
                },
            }
        );
        // The AYUMI_FERNAO key holds an empty list and is not one of the keys GetAdvisorTexts
        // reads.
        AdvisorTextCollection.Add(Character.AYUMI_FERNAO,
            new List<AdvisorText>{

            }
        );
    }

    /// <summary>
    /// Extract the list of text that needs to appear in the tutorial pane,
    /// at a certain point in the game
    /// </summary>
    /// <param name="currentGameTime">the time in the game where this time check takes place </param>
    /// <returns>Whether there is, or not, any advisor text to show</returns>
    public bool GetAdvisorTexts(float currentGameTime)
    {
        // A new list on each call, so entries from an earlier call do not carry over.
        // GenerateRandomList reads this field, so it can run only after this method has filled it.
        advisorTexts = new List<AdvisorText>();
        // Stored so AddItemToTextList can offset every start and end time from the moment of this
        // call.
        currentTime = currentGameTime;
        foreach (var characterTexts in AdvisorTextCollection)
        {
            // Only the AYUMI and ANY lists are filtered; the FERNAO and AYUMI_FERNAO entries are
            // skipped here.
            if (characterTexts.Key.Equals(Character.AYUMI) ||
                characterTexts.Key.Equals(Character.ANY))
            {
                foreach (var advisorText in characterTexts.Value)
                {
                    // An entry is kept when the first recognised condition in its list passes; see
                    // CheckTextConditionType.
                    if (ConditionApplies(advisorText))
                    {
                        advisorTexts.Add(advisorText);
                    }
                }
            }
        }

        // Restarts scheduling, so the first sentence of the next GenerateRandomList call starts
        // one topic delay after currentTime.
        totalTextTime = 0;
        // True when at least one entry matched; when none matched, GenerateRandomList would return
        // an empty list.
        return advisorTexts.Count > 0;
    }

    /// <summary>
    /// This method shows each advisor text sequence in the list,
    /// and a random choice of the parallel text list.
    /// Number of max parallel text items to be show is controlled
    /// by "totalBubbleShowTime" parameter
    /// </summary>
    /// <param name="totalBubbleShowTime">Total seconds you would like to keep the advisor text for</param>
    /// <returns>The list of text values to be assigned to textific objects</returns>
    public List<TextToShow> GenerateRandomList(int totalBubbleShowTime)
    {
        List<AdvisorText> advisorTextsTemp;
        //We need to limit the amount of Advisor Text to be shown based on 'totalBubbleShowTime'
        List<TextToShow> resultList = new List<TextToShow>();

        // With more than one candidate, MultipleRandomPick chooses among them, taking
        // totalBubbleShowTime as its argument. With zero or one candidate the filtered list is
        // used directly, so totalBubbleShowTime has no effect then.
        if (advisorTexts.Count >1)
        {
             advisorTextsTemp = MathUtils.MultipleRandomPick<AdvisorText>(advisorTexts, totalBubbleShowTime);
        }
        else
        {
            advisorTextsTemp = advisorTexts;
        }
        // Entries are laid out in the order the pick returns, and each one adds its delay and its
        // sentences to the shared running offset.
        foreach (AdvisorText advisorText in advisorTextsTemp)
        {
            //Match the topic to the text show length
            AddItemToTextList(resultList, advisorText, advisorText.topic);
        }
        return resultList;
    }

    /// <summary>
    /// Adds a specific text item into the list, based on the topic the text pertains to. 
    /// For instance if the text is a 'Message' from a character, we would adjust the time
    /// so it fits into the max allowed time.
    /// </summary>
    /// <param name="resultList"> the list of texts that we are going to show</param>
    /// <param name="txtAdvisor"> the text object we are adding </param>
    /// <param name="topic"> the topic to which the text pertains..needed to show time properly</param>
    private void AddItemToTextList(List<TextToShow> resultList, AdvisorText txtAdvisor, TextTopic topic)
    {
        //Show time for the short phreses
        totalTextTime +=
            topic == TextTopic.ANY ? speechTime :
            topic == TextTopic.COMMENT ? commentTime : 15f;
        // By this point the topic delay has already been added: 15 s for ANY, 45 s for COMMENT,
        // and 15 s for any other topic. The flag records whether the current sentence is new to
        // resultList.
        bool itemNotOnList = true;
        // Worked example with currentTime 100 and a fresh offset of 0, for an ANY entry with two
        // sentences: the delay makes the offset 15; the first sentence runs 115 to 125 and the
        // offset becomes 30 after the gap; the second runs 130 to 140, leaving the offset at 45. A
        // following COMMENT entry adds 45, so its sentence runs 190 to 200.
        foreach (string text in txtAdvisor.text)
        {
            
            //Add a validation to avoid showing the same text
            for (int i = 0; i < resultList.Count; i++)
            {
                // A sentence already in resultList, even one from another AdvisorText, is found by
                // exact string comparison and is not added a second time.
                if (text.Equals(resultList[i].sentence))
                {
                    itemNotOnList = false;
                }
            }
            if (itemNotOnList)
            {
                // Object initializers evaluate in order, so startTime is read before the compound
                // assignment in endTime runs; each sentence therefore lasts exactly 10 seconds and
                // the offset advances by 10.
                resultList.Add(new TextToShow
                {
                    sentence = text,
                    startTime = currentTime + totalTextTime,
                    endTime = currentTime + (totalTextTime += 10f) //Show time 
                });
            }

            // The 5 second gap is added even for a skipped duplicate, so its slot stays empty
            // instead of pulling later sentences forward.
            totalTextTime += 5;
            // Reset for the next sentence, so one duplicate does not suppress the rest.
            itemNotOnList = true;
        }
    }

    /// <summary>
    /// Determines whether the conditions indicated by the AdvisorText object are
    /// satisfied according to the current galaxy and star game status
    /// </summary>
    /// <param name="advisorText">The text to check whether to show in Galaxy/Star </param>
    /// <returns>true if the conditions are fulfilled, false otherwise</returns>
    public bool ConditionApplies(AdvisorText advisorText)
    {
        // Only the conditionList is consulted; the character and topic play no part in
        // eligibility.
        return CheckTextConditionType(advisorText.conditionList);
    }

    /// <summary>
    /// Determines whether the conditions indicated by the "conditionList" object are
    /// satisfied according to the current galaxy and star game status
    /// </summary>
    /// <param name="conditionList"> the conditions that needs to be met in order to show certain text </param>
    /// <returns>whether the conditions were met or not</returns>
    public bool CheckTextConditionType(List<TextShowConditions> conditionList)
    {
        // Position is read from WorldScript.instance on every call, so the singleton and its
        // playerData must exist before any condition is checked.
        int currentGalaxy = WorldScript.instance.playerData.currentGalaxy;
        int currentStarIndex = WorldScript.instance.playerData.currentStarIndex;

        // Returns on the first condition with a recognised type, so later conditions are never
        // evaluated; for example, a list of STAR_DEPENDANT 1 to 3 followed by ALWAYS returns false
        // at star 5. Conditions of unrecognised types are passed over.
        foreach (var condition in conditionList)
        {
            if (condition.type.Equals(TextConditionType.ALWAYS))
            {
                // ALWAYS returns true at once, whatever follows it in the list.
                return true;
            }
            else if (condition.type.Equals(TextConditionType.GALAXY_DEPENDANT))
            {
                // The galaxy number is a minimum: galaxyNumber 0 passes for every galaxy from 0
                // up.
                return currentGalaxy >= condition.galaxyNumber;
            }
            else if (condition.type.Equals(TextConditionType.STAR_DEPENDANT))
            {
                // Inclusive range: starStart 6 with starEnd 1000 passes at 6 and at 1000 and fails
                // at 5.
                return (currentStarIndex >= condition.starStart &&
                        currentStarIndex <= condition.starEnd);
            }
            else if (condition.type.Equals(TextConditionType.STAR_AND_GALAXY_DEPENDANT))
            {
                // Both tests must hold: the galaxy is at least galaxyNumber and the star lies
                // within the inclusive range.
                return (currentGalaxy >= condition.galaxyNumber &&
                        (currentStarIndex >= condition.starStart &&
                        currentStarIndex <= condition.starEnd));
            }
            else if (condition.type.Equals(TextConditionType.STAR_IS_SOLVED))
            {
                // Uses the current star index, not starStart, so this checks whether the star the
                // player is on has been solved.
                return WorldScript.instance.playerData.IsStarSolved(currentStarIndex);
            }
            else if (condition.type.Equals(TextConditionType.NEVER))
            {
                // NEVER ends the scan with false, even when a later condition would pass.
                return false;
            }
        }
        // An empty list, or one with no recognised type, makes the text ineligible.
        return false;
    }
}
