/*
 * Drives purchases and equipment changes through ProtocolProcessor on the shared server fixture.
 * Each test starts with a fresh account from NewUser and then checks its balances and items, both
 * in the immediate answers and in a later Login.
 */
using Newtonsoft.Json.Linq;
using Server.System;
using Xunit;
using static Server.Tests.ServerFixture;

namespace Server.Tests;

[Collection("server")]
public class ItemTests
{
    /// <summary>
    /// Sends one BuyShopItem request and returns the parsed answer, whether it is a success or an
    /// error status.
    /// </summary>
    static JObject Buy(string uuid, int shopItemIndex) => Call("BuyShopItem", new { uuid, shopItemIndex });

    [Fact]
    public void BuyShopItem_pays_and_grants_each_reward_type()
    {
        string uuid = (string)NewUser()["uuid"];
        // A new account has neither gold nor cash, so shop items 2 and 4 are refused.
        Assert.Equal((int)Error.nogold, (int)Buy(uuid, 2)["status"]);   // 골드 부족
        Assert.Equal((int)Error.nogold, (int)Buy(uuid, 4)["status"]);   // 재화 부족

        Assert.Equal(1000, (long)Buy(uuid, 1)["gold"]);                 // 무료 구매, 골드 1000
        Assert.Equal(100, (long)Buy(uuid, 2)["cash"]);                  // 골드 100, 무료재화 100
        var paycash = Buy(uuid, 3);                                      // 골드 100, 유료재화 100
        Assert.Equal(800, (long)paycash["gold"]);
        // After item 3, cash is 200: 100 free plus 100 paid. The answer's cash therefore sums both
        // kinds.
        Assert.Equal(200, (long)paycash["cash"]);

        var unit = Buy(uuid, 4);                                         // 재화 150: 무료 100 먼저, 유료 50
        // 200 − 150 = 50.
        Assert.Equal(50, (long)unit["cash"]);
        // The nine starter units are 100001 to 100009, so the bought unit is the tenth kind.
        Assert.Equal(100010, (long)unit["deck_unit"][0]["unit_data_id"]);
        Assert.NotEqual(0, (long)unit["deck_unit"][0]["id"]);
        Assert.Equal(200001, (long)Buy(uuid, 5)["equipment"][0]["equipment_data_id"]);
        Assert.Equal(2, (int)Buy(uuid, 6)["consumableItem"][0]["count"]);
        // A second purchase raises the same row from 2 to 4 instead of adding a row, and Login
        // below finds a single consumable row.
        Assert.Equal(4, (int)Buy(uuid, 6)["consumableItem"][0]["count"]);
        var etc = Buy(uuid, 7);
        Assert.Equal(3, (int)etc["etcItem"][0]["count"]);
        Assert.Equal(40, (long)etc["cash"]);
        // Item 7 left cash at 40 and gold at 680, down from 50 and 800.
        Assert.Equal(680, (long)etc["gold"]);

        var login = Call("Login", new { mail = "", uuid });
        Assert.Equal(680, (long)login["gold"]);
        Assert.Equal(40, (long)login["cash"]);
        // Nine starter units plus the one bought.
        Assert.Equal(10, ((JArray)login["deck_unit"]).Count);
        Assert.Single((JArray)login["equipment"]);
        Assert.Equal(4, (int)Assert.Single((JArray)login["consumableItem"])["count"]);
        Assert.Equal(3, (int)Assert.Single((JArray)login["etcItem"])["count"]);
    }

    [Fact]
    public void EquipChange_equips_by_part_swaps_and_takes_off()
    {
        var user = NewUser();
        string uuid = (string)user["uuid"];
        long unit_id = (long)user["deck_unit"][0]["id"];
        // Item 1 gives the 1000 gold, as in the purchase test, before the two item-5 buys.
        Buy(uuid, 1);
        long first = (long)Buy(uuid, 5)["equipment"][0]["id"];
        long second = (long)Buy(uuid, 5)["equipment"][0]["id"];

        var on = Call("EquipChange", new { uuid, unit_id, equipment_id = first, is_equipment = true });
        // The item-5 piece lands in equip0_id, so its part is 0.
        Assert.Equal(first, (long)on["deck_unit_info"]["equip0_id"]);
        Assert.Equal(unit_id, (long)on["equipment"]["equip_unit"]);

        var swap = Call("EquipChange", new { uuid, unit_id, equipment_id = second, is_equipment = true });
        Assert.Equal(second, (long)swap["deck_unit_info"]["equip0_id"]);
        // The replaced piece comes back as change_equipment and is no longer on any unit.
        Assert.Equal(first, (long)swap["change_equipment"]["id"]);
        Assert.Equal(0, (long)swap["change_equipment"]["equip_unit"]);

        var off = Call("EquipChange", new { uuid, unit_id, equipment_id = second, is_equipment = false });
        Assert.Equal(0, (long)off["deck_unit_info"]["equip0_id"]);
        Assert.All(Call("Login", new { mail = "", uuid })["equipment"], n => Assert.Equal(0, (long)n["equip_unit"]));

        // 다른 유닛이 장착 중인 장비를 옮기면 원래 유닛의 슬롯이 비워진다
        long otherOwnUnit = (long)user["deck_unit"][1]["id"];
        Call("EquipChange", new { uuid, unit_id, equipment_id = first, is_equipment = true });
        Call("EquipChange", new { uuid, unit_id = otherOwnUnit, equipment_id = first, is_equipment = true });
        var units = Call("Login", new { mail = "", uuid })["deck_unit"];
        // Take(2) relies on Login listing units in id order, the same order NewUser gave them.
        Assert.Equal(new[] { 0, first }, units.Take(2).Select(n => (long)n["equip0_id"]));

        long otherUnit = (long)NewUser()["deck_unit"][0]["id"];
        // A unit owned by another account is treated as missing.
        Assert.Equal((int)Error.nodata, (int)Call("EquipChange", new { uuid, unit_id = otherUnit, equipment_id = first, is_equipment = true })["status"]);
        Assert.Equal((int)Error.nodata, (int)Call("EquipChange", new { uuid, unit_id, equipment_id = first + 1000000, is_equipment = true })["status"]);
    }
}
