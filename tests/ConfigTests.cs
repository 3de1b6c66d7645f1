/*
 * Drives ConfigReader against text files under the build output's Resources folder, where lookups
 * by topic and name answer strings, or null where nothing matches.
 */
using System;
using System.IO;
using Core;
using Xunit;

public class ConfigTests : GameTest
{
    // A written \n in a value is a line break, in each language's file.
    [Theory]
    [InlineData(0, "Language/English", "Challenge mode is open!\nFall as deep as you can.")]
    [InlineData(1, "Language/French", "Le mode Défi est ouvert !\nDescends aussi bas que possible.")]
    public void LanguageTextTurnsEscapedNewlinesIntoBreaks(int language, string resource, string text)
    {
        ConfigReader.SetLanguage(language);
        Assert.Equal(resource, ConfigReader.GetLanguageResourceString());
        Assert.Equal(text, ConfigReader.GetLanguageConfig(15)[0]);
    }

    [Fact]
    public void MissingTopicsStayNull()
    {
        // A name missing from character 0's config leaves null in its slot, and item shop topic 4
        // gives null as a whole.
        Assert.Equal(new[] { "C", null }, ConfigReader.GetCharConfig(0, new[] { "rank", "speed" }));
        Assert.Null(ConfigReader.GetItemShopData(4));
        ConfigReader.SetLanguage(1);
        Assert.Equal(new[] { "Capsule d'argent", "4000", "40", "B", "capsule_silver" }, ConfigReader.GetGachaponData(1));
    }

    // Spaces in a name don't count, and the last entry of a name wins.
    [Fact]
    public void RepeatedNameKeepsTheLastValue()
    {
        // Char90.txt is written where the Resources stub reads text assets, so GetCharConfig(90,
        // ...) finds it as it would a shipped file.
        string file = Path.Combine(AppContext.BaseDirectory, "Resources", "AllConfigs", "Char90.txt");
        // Mixes CRLF and LF line ends: " ra nk " reads as a second rank, and gem's value holds an
        // escaped break.
        File.WriteAllText(file, "rank=\"C\"\r\n ra nk = \"S\"\r\ngem=\"1\\n2\"\n");
        try
        {
            Assert.Equal(new[] { "S", "1\n2", null }, ConfigReader.GetCharConfig(90, new[] { "rank", "gem", "price" }));
        }
        finally
        {
            // Deleted even when the assert fails, so no later test sees character 90.
            File.Delete(file);
        }
    }
}
