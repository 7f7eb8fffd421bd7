/*
 * Exercises the plain protocols on the shared fixture: the test ping, rejection of incomplete
 * requests, account creation and lookup by Login, the dynamic data answer, nickname pricing, and
 * deck edits restricted to the caller's own units and deck.
 */
using Newtonsoft.Json.Linq;
using Server.System;
using Xunit;
using static Server.Tests.ServerFixture;

namespace Server.Tests;

[Collection("server")]
public class PlayerTests
{
    [Fact]
    public void Test_answers_200()
    {
        Assert.Equal(200, (int)Call("Test", new { })["status"]);
    }

    [Fact]
    public void Missing_fields_and_unknown_protocol_are_refused()
    {
        // An empty uuid counts as a missing field.
        Assert.Equal((int)Error.errordata, (int)Call("BuyShopItem", new { uuid = "", shopItemIndex = 1 })["status"]);
        // Eight slots are one short of the nine deck columns.
        Assert.Equal((int)Error.errordata, (int)Call("DeckChange", new { uuid = "x", deck_id = 1, deck_unit = new long[8] })["status"]);
        Assert.Equal((int)Error.errordata, (int)Call("Login", new { })["status"]);
        // An unknown protocol gives null, which Program turns into 404.
        Assert.Null(ProtocolProcessor.Receive("Nothing", "{}"));
    }

    [Fact]
    public void Login_makes_an_account_once_and_finds_it_by_mail_and_uuid()
    {
        string mail = Guid.NewGuid() + "@test";
        var first = Call("Login", new { mail, uuid = "" });
        Assert.Equal("Guest", (string)first["nickname"]);
        var units = (JArray)first["deck_unit"];
        // A new account gets nine starter units, one each of kinds 100001 to 100009.
        Assert.Equal(Enumerable.Range(100001, 9).Select(n => (long)n), units.Select(n => (long)n["unit_data_id"]));
        var deck = (JObject)Assert.Single((JArray)first["deck_info"]);
        // The single starting deck holds those nine unit ids in order.
        Assert.Equal(units.Select(n => (long)n["id"]), Enumerable.Range(0, 9).Select(i => (long)deck[$"deck_unit{i}_id"]));

        var again = Call("Login", new { mail, uuid = "" });
        Assert.Equal((string)first["uuid"], (string)again["uuid"]);
        // Logging in by uuid gives exactly the first answer, so no second account or extra starter
        // data is made.
        Assert.Equal(first.ToString(), Call("Login", new { mail = "", uuid = (string)first["uuid"] }).ToString());
        Assert.Equal((int)Error.nodata, (int)Call("Login", new { mail = "", uuid = Guid.NewGuid().ToString() })["status"]);
    }

    [Fact]
    public void DynamicData_answers_test1_and_test2()
    {
        var resp = Call("DynamicData", new { });
        Assert.Equal("test1", (string)resp["data1"]["name"]);
        Assert.Equal("test2", (string)resp["data2"]["name"]);
    }

    [Fact]
    public void NicknameChange_is_free_once_then_costs_cash()
    {
        string uuid = (string)NewUser()["uuid"];
        foreach (string bad in new[] { "H", "Bad!", "Guest" })
            Assert.Equal((int)Error.errordata, (int)Call("NicknameChange", new { uuid, newNickname = bad })["status"]);

        var free = Call("NicknameChange", new { uuid, newNickname = "First" });
        Assert.Equal(200, (int)free["status"]);
        Assert.Equal(0, (int)free["cash"]);
        // The first change was free and left cash at 0, so the second one has nothing to pay with.
        Assert.Equal((int)Error.nogold, (int)Call("NicknameChange", new { uuid, newNickname = "Second" })["status"]);

        // 무료 골드 -> 골드로 무료재화 100, 유료재화 100
        foreach (int shopItemIndex in new[] { 1, 2, 3 }) Call("BuyShopItem", new { uuid, shopItemIndex });
        var paid = Call("NicknameChange", new { uuid, newNickname = "Second" });
        // Items 1 to 3 leave cash at 200 (see the purchase test), so a paid change costs 100.
        Assert.Equal(100, (int)paid["cash"]);
        Assert.Equal("Second", (string)Call("Login", new { mail = "", uuid })["nickname"]);
    }

    [Fact]
    public void DeckChange_stores_owned_units_in_own_deck()
    {
        var user = NewUser();
        string uuid = (string)user["uuid"];
        long deck_id = (long)user["deck_info"][0]["id"];
        long[] units = user["deck_unit"].Select(n => (long)n["id"]).ToArray();
        // Units go to slots in any order, and 0 leaves a slot empty.
        long[] slots = { units[8], units[7], 0, 0, units[0], 0, 0, 0, units[1] };

        Assert.Equal(slots[0], (long)Call("DeckChange", new { uuid, deck_id, deck_unit = slots })["deck_info"]["deck_unit0_id"]);
        var deck = Call("Login", new { mail = "", uuid })["deck_info"][0];
        Assert.Equal(slots, Enumerable.Range(0, 9).Select(i => (long)deck[$"deck_unit{i}_id"]));

        var other = NewUser();
        long otherUnit = (long)other["deck_unit"][0]["id"];
        // A unit of another account and another account's deck are both refused as missing.
        Assert.Equal((int)Error.nodata, (int)Call("DeckChange", new { uuid, deck_id, deck_unit = new[] { otherUnit, 0, 0, 0, 0, 0, 0, 0, 0 } })["status"]);
        Assert.Equal((int)Error.nodata, (int)Call("DeckChange", new { uuid, deck_id = (long)other["deck_info"][0]["id"], deck_unit = slots })["status"]);
    }
}
