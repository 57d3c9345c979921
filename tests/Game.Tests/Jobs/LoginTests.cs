using Xunit;

// The login job: the session (GameSession) opens the login screen from the program's start,
// types an account in and confirms it, picks the server's role "Hero" on the role screen and
// enters the game; the main screen is open and the client holds the role's properties. The login
// keeps the account name for the next start, not the password.
[Collection("Game")]
public class LoginTests
{
    readonly GameSession game;

    public LoginTests(GameSession game)
    {
        this.game = game;
    }

    [Fact]
    public void AnAccountLogsInAndEntersTheGameAsItsRole()
    {
        Assert.True(GameSession.Shown("PlayerMainViewPanel"));
        CRoleObject role = ObjectManager.mRole;
        Assert.NotNull(role);
        Assert.Equal("Hero", role.Name);
        Assert.Equal(30, role.mLevel);
        int accountId = 0;
        Assert.True(role.mDataObject.QueryPropInt("AccountID", ref accountId));
        Assert.Equal(10001, accountId);
    }

    [Fact]
    public void TheLoginRemembersTheAccountButNotThePassword()
    {
        Assert.Equal("tester", UnityEngine.PlayerPrefs.GetString(LoginPanel.KeyUserName));
        Assert.NotEqual("secret", UnityEngine.PlayerPrefs.GetString(LoginPanel.KeyPassword));
    }
}
