/*
 * Runs AddGameCoins on a cleared store: the balance starts at 200, so +50 reports 250, and -1000
 * clamps to 0. Each new total is sent to CoinChange, and the listener is removed in finally so the
 * static event is left empty.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class PlayerPrefsKeyTests
{
    [Fact]
    public void AddGameCoinsNeverLeavesTheBalanceUnderZeroAndTellsListenersTheTotal()
    {
        PlayerPrefs.DeleteAll();
        var heard = new List<int>();
        PlayerPrefsKey.StateChange listener = heard.Add;
        PlayerPrefsKey.CoinChange += listener;
        try
        {
            PlayerPrefsKey.AddGameCoins(50);
            PlayerPrefsKey.AddGameCoins(-1000);
        }
        finally
        {
            PlayerPrefsKey.CoinChange -= listener;
        }
        Assert.Equal(0, PlayerPrefsKey.GetGameCoins());
        Assert.Equal(new[] { 250, 0 }, heard);
    }
}
