/*
 * Query response whose message list is set only on success.
 */
using System.Collections.Generic;

public class ParseMessageQueryResponse : ParseResponse
{
    public List<ParseInboxMessage> retreivedParseMessages;
}
