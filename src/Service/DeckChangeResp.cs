/*
 * Returns the deck row, whether changed or already matching the request.
 */
using Server.System;
using Server.SQL;

namespace Server.Service
{
    public class DeckChangeResp : Resp
    {
        public DeckInfo    deck_info;
    }
}
