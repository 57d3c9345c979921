using UnityEngine;
using Xunit;
using static GameSession;

// The quiz job: the server's answer message (custom 454, 1: a question) opens the quiz
// (AnswerPanel) with the question of answer_Client.xml and its four answers from Answer.txt in a
// shuffled order, and counts the seconds down; touching an answer sends its key (custom 256 i:1
// with the quiz's kind and the question), and the close button tells the server the quiz is left
// (custom 256 i:2).
[Collection("Game")]
public class QuizTests
{
    const string Group = "AnswerPanel/RadioGroup/";

    readonly GameSession game;

    public QuizTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void AQuestionShowsAndTheTouchedAnswerIsSent()
    {
        game.Server("custom 454 i:1 i:0 i:1 i:30 f:0");
        Assert.True(game.Until(() => GameSession.Shown("AnswerPanel"), 300), "the quiz opens");
        Assert.Equal("秦国的都城是哪里？", Text("AnswerPanel/content"));
        Assert.Equal("选出正确的答案", Text("AnswerPanel/tip"));
        string[] keys = { "q1a", "q1b", "q1c", "q1d" };
        string[] words = { "咸阳", "郢都", "邯郸", "大梁" };
        string shown = Text(Group + "answer2/Label");
        int picked = System.Array.IndexOf(words, shown);
        Assert.True(picked >= 0, shown);
        Assert.True(game.Until(() => GameSession.Shown("AnswerPanel/labTime") && Text("AnswerPanel/labTime") == "答题剩余29秒", 60));

        game.Click(Group + "answer2");
        Assert.NotNull(game.ServerSaid("custom 256 i:1 i:0 i:1 s:" + keys[picked], 100));

        game.Click("AnswerPanel/CloseButton");
        Assert.NotNull(game.ServerSaid("custom 256 i:2", 100));
        Assert.True(game.Until(() => GameObject.Find("AnswerPanel") == null && GameSession.Shown("PlayerMainViewPanel"), 100), "the quiz closes");
    }
}
