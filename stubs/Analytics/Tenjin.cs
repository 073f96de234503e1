// Stand-in for the Tenjin attribution SDK (not Tenjin's code): one instance that connects, then records events and
// purchase transactions.
using System.Collections.Generic;
using AnalyticsStandIn;

public class Tenjin
{
    private static readonly List<RecordedEvent> Records = new List<RecordedEvent>();
    private static Tenjin _instance;

    /// <summary>Every event and transaction received, in order (a transaction is named "transaction").</summary>
    public static IReadOnlyList<RecordedEvent> Recorded => Records;

    public static Tenjin GetInstance()
    {
        return _instance ?? (_instance = new Tenjin());
    }

    public bool IsConnected { get; private set; }

    public void Connect()
    {
        IsConnected = true;
    }

    public void SendEvent(string eventName, IDictionary<string, object> parameters)
    {
        RecordedEvent.Add(Records, "Tenjin", eventName, parameters);
    }

    public void Transaction(string productId, string currencyCode, int quantity, double unitPrice, string transactionId, string receipt, string signature)
    {
        RecordedEvent.Add(Records, "Tenjin", "transaction", new Dictionary<string, object>
        {
            { "product_id", productId },
            { "currency_code", currencyCode },
            { "quantity", quantity },
            { "unit_price", unitPrice },
            { "transaction_id", transactionId },
            { "receipt", receipt },
            { "signature", signature }
        });
    }
}
