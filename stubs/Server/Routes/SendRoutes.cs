// Stand-in for the supplier's web service: sending orders and the background sync of stored
// records. /Send/Batch takes an order ahead of its finish, /Send/Check computes the order's alerts
// from the send rules (a customer on hold, an item over its limit, a note for a customer),
// /Send/Finish refuses an order with an alert that needs attention, else numbers its confirmation
// and stores it, /Send/Status tells what is stored for an order key, /Stats takes an order's
// counts, /Sync/{kind} stores an order, item, AR record, payment or favorite. It also serves the
// order's instructions (/Order/Meta) and the print formats (/Print/Formats) of the order's types.
using System.Text.Json;

namespace Server.Routes
{
    public static class SendRoutes
    {
        static readonly string[] kinds = { "Order", "Item", "AR", "Payment", "Favorite" };

        public static void Map(WebApplication app, SampleData data)
        {
            var store = new SendStore();

            app.MapPost("/Send/Batch", async (HttpRequest http) => ServerApp.Reply(Batch(await ServerApp.ReadAsync<SendRequest>(http), data)));
            app.MapPost("/Send/Check", async (HttpRequest http) => ServerApp.Reply(Check(await ServerApp.ReadAsync<SendRequest>(http), data)));
            app.MapPost("/Send/Finish", async (HttpRequest http) => ServerApp.Reply(Finish(await ServerApp.ReadAsync<SendRequest>(http), data, store)));
            app.MapPost("/Send/Status", async (HttpRequest http) => ServerApp.Reply(OrderStatus(await ServerApp.ReadAsync<OrderStatusRequest>(http), data, store)));
            app.MapPost("/Stats", async (HttpRequest http) => ServerApp.Reply(Stats(await ServerApp.ReadAsync<StatsRequest>(http), data)));
            app.MapPost("/Sync/{kind}", async (string kind, HttpRequest http) => ServerApp.Reply(Sync(kind, await ServerApp.ReadAsync<SyncRequest>(http), data, store)));
            app.MapPost("/Order/Meta", async (HttpRequest http) => ServerApp.Reply(Meta(await ServerApp.ReadAsync<OrderRequest>(http), data)));
            app.MapPost("/Print/Formats", async (HttpRequest http) => ServerApp.Reply(Formats(await ServerApp.ReadAsync<OrderRequest>(http), data)));
        }

        static Response refusal(User user, SampleData data) =>
            data.FindSupplier(user?.SupplierCode) == null ? Response.Refuse($"Unknown supplier \"{user?.SupplierCode}\".") : null;

        public static Response Batch(SendRequest request, SampleData data)
        {
            if (refusal(request?.User, data) is Response refused) return refused;
            if (request.Order?.OrderKey == null) return Response.Refuse("The request has no order.");

            return new SendResponse { Status = Status.Success };
        }

        /// <summary>
        /// Alerts from the rules that match the order's customers and its items (not deleted, the
        /// quantities of one number added up).
        /// </summary>
        public static SendResponse Check(SendRequest request, SampleData data)
        {
            if (refusal(request?.User, data) is Response refused) return new SendResponse { Status = refused.Status, Message = refused.Message };
            if (request.Order == null) return new SendResponse { Status = Status.Error, Message = "The request has no order." };

            return new SendResponse { Status = Status.Success, Alerts = alerts(request.Order, data) };
        }

        static List<Alert> alerts(OrderPackage order, SampleData data)
        {
            var customers = order.Customers.Select(c => c.Number).ToList();
            var quantities = order.Items.Where(i => !i.Deleted).GroupBy(i => i.Number).ToDictionary(g => g.Key, g => g.Sum(i => i.Qty));
            var alerts = new List<Alert>();
            foreach (var rule in data.SendRules)
            {
                if (rule.Kind == "hold" && customers.Contains(rule.Customer))
                    alerts.Add(new Alert { AlertID = "HOLD-" + rule.Customer, Type = "hold", AttentionRequired = true, Message = rule.Message });
                else if (rule.Kind == "note" && customers.Contains(rule.Customer))
                    alerts.Add(new Alert { AlertID = "NOTE-" + rule.Customer, Type = "message", IsMessage = true, Message = rule.Message });
                else if (rule.Kind == "limit" && quantities.TryGetValue(rule.Item ?? "", out var qty) && qty > rule.MaxQty)
                    alerts.Add(new Alert { AlertID = "LIMIT-" + rule.Item, Type = "limit", AttentionRequired = true, Message = $"{rule.Message} ({qty} ordered, {rule.MaxQty} allowed)" });
            }
            return alerts;
        }

        /// <summary>
        /// Numbers the order's confirmation and stores it; the same order finished again keeps its
        /// number.
        /// </summary>
        public static SendResponse Finish(SendRequest request, SampleData data, SendStore store)
        {
            if (refusal(request?.User, data) is Response refused) return new SendResponse { Status = refused.Status, Message = refused.Message };
            if (request.Order?.OrderKey == null) return new SendResponse { Status = Status.Error, Message = "The request has no order." };
            if (alerts(request.Order, data).FirstOrDefault(a => a.AttentionRequired) is Alert blocking)
                return new SendResponse { Status = Status.Error, Message = blocking.Message };

            lock (store)
            {
                if (!store.Sent.TryGetValue(request.Order.OrderKey, out var sent))
                    sent = store.Sent[request.Order.OrderKey] = new SentOrder { ConfirmationNumber = (100001 + store.Sent.Count).ToString() };
                sent.Order = request.Order;
                return new SendResponse { Status = Status.Success, ConfirmationNumber = sent.ConfirmationNumber };
            }
        }

        public static OrderStatusResponse OrderStatus(OrderStatusRequest request, SampleData data, SendStore store)
        {
            if (refusal(request?.User, data) is Response refused) return new OrderStatusResponse { Status = refused.Status, Message = refused.Message };

            lock (store)
            {
                store.Sent.TryGetValue(request.OrderKey ?? "", out var sent);
                var synced = store.Synced.FirstOrDefault(r => r.Kind == "Order" && r.Id == request.OrderKey);
                if (sent == null && synced == null)
                    return new OrderStatusResponse { Status = Status.Error, Message = $"Unknown order \"{request.OrderKey}\"." };

                return new OrderStatusResponse
                {
                    Status = Status.Success,
                    ConfirmationNumber = sent?.ConfirmationNumber,
                    Order = sent?.Order,
                    Synced = synced != null,
                    SyncedItems = store.Synced.Count(r => r.Kind == "Item" && r.ParentKey == request.OrderKey),
                };
            }
        }

        public static Response Stats(StatsRequest request, SampleData data)
        {
            if (refusal(request?.User, data) is Response refused) return refused;
            if (request.Stats?.OrderKey == null) return Response.Refuse("The statistics name no order.");

            return new Response { Status = Status.Success };
        }

        /// <summary>
        /// Stores the record, replacing an earlier copy of the same one (by its key, ID or creation).
        /// </summary>
        public static Response Sync(string kind, SyncRequest request, SampleData data, SendStore store)
        {
            if (refusal(request?.User, data) is Response refused) return refused;
            if (!kinds.Contains(kind)) return Response.Refuse($"Unknown record kind \"{kind}\".");
            if (request.Package.ValueKind != JsonValueKind.Object) return Response.Refuse("The request has no record.");

            string id = new[] { "OrderKey", "ARKey", "ID", "Created" }
                .Select(name => request.Package.TryGetProperty(name, out var value) ? value.ToString() : null)
                .FirstOrDefault(value => !string.IsNullOrEmpty(value));
            lock (store)
            {
                store.Synced.RemoveAll(r => r.Kind == kind && r.ParentKey == request.ParentKey && r.Id == id);
                store.Synced.Add(new SyncedRecord { Kind = kind, ParentKey = request.ParentKey, Id = id, Package = request.Package });
            }
            return new Response { Status = Status.Success };
        }

        public static OrderMetaResponse Meta(OrderRequest request, SampleData data)
        {
            if (refusal(request?.User, data) is Response refused) return new OrderMetaResponse { Status = refused.Status, Message = refused.Message };

            var types = (request.OrderTypes ?? new List<OrderTypeData>()).Select(t => t.Value).ToList();
            return new OrderMetaResponse
            {
                Status = Status.Success,
                Instructions = data.Instructions.Where(i => i.OrderTypes.Count == 0 || i.OrderTypes.Intersect(types).Any()).ToList(),
            };
        }

        public static PrintResponse Formats(OrderRequest request, SampleData data)
        {
            if (refusal(request?.User, data) is Response refused) return new PrintResponse { Status = refused.Status, Message = refused.Message };

            var types = (request.OrderTypes ?? new List<OrderTypeData>()).Select(t => t.Value).ToList();
            var formats = data.PrintFormats.Where(f => f.OrderTypes.Count == 0 || f.OrderTypes.Intersect(types).Any()).ToList();
            return new PrintResponse
            {
                Status = Status.Success,
                LabelFormats = formats.Where(f => f.Kind == "label").ToList(),
                ReceiptFormats = formats.Where(f => f.Kind == "receipt").ToList(),
            };
        }
    }
}

namespace Server
{
    /// <summary>The orders sent and synced, kept in memory.</summary>
    public class SendStore
    {
        public Dictionary<string, SentOrder> Sent { get; } = new Dictionary<string, SentOrder>();
        public List<SyncedRecord> Synced { get; } = new List<SyncedRecord>();
    }

    public class SentOrder
    {
        public string ConfirmationNumber { get; set; }
        public OrderPackage Order { get; set; }
    }

    public class SyncedRecord
    {
        public string Kind { get; set; }
        public string ParentKey { get; set; }
        public string Id { get; set; }
        public JsonElement Package { get; set; }
    }

    /// <summary>A rule of the order check: "hold" and "note" name a Customer, "limit" an Item and its MaxQty.</summary>
    public class SendRuleData
    {
        public string Kind { get; set; }
        public string Customer { get; set; }
        public string Item { get; set; }
        public double MaxQty { get; set; }
        public string Message { get; set; }
    }

    /// <summary>An instruction of the orders of OrderTypes (all types when empty).</summary>
    public class InstructionData
    {
        public string Key { get; set; }
        public string Type { get; set; }
        public string Description { get; set; }
        public List<string> Options { get; set; } = new List<string>();
        public string Url { get; set; }
        public bool Required { get; set; }
        public bool Alert { get; set; }
        public List<string> OrderTypes { get; set; } = new List<string>();
    }

    /// <summary>A "label" (Template) or "receipt" (Header, Line, Footer) format for OrderTypes (all when empty).</summary>
    public class PrintFormatData
    {
        public string Kind { get; set; }
        public string Name { get; set; }
        public string Template { get; set; }
        public string Header { get; set; }
        public string Line { get; set; }
        public string Footer { get; set; }
        public List<string> OrderTypes { get; set; } = new List<string>();
    }

    public class OrderPackage
    {
        public string OrderKey { get; set; }
        public string HRID { get; set; }
        public string DeviceId { get; set; }
        public List<CustomerData> Customers { get; set; } = new List<CustomerData>();
        public List<OrderTypeData> OrderTypes { get; set; } = new List<OrderTypeData>();
        public List<InstructionValue> OrderMetaData { get; set; } = new List<InstructionValue>();
        public List<ItemPackage> Items { get; set; } = new List<ItemPackage>();
    }

    public class InstructionValue
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }

    public class ItemPackage
    {
        public string Number { get; set; }
        public double Qty { get; set; }
        public int UOM { get; set; }
        public bool Deleted { get; set; }
    }

    public class Alert
    {
        public string AlertID { get; set; }
        public string Type { get; set; }
        public string Message { get; set; }
        public bool AttentionRequired { get; set; }
        public bool IsMessage { get; set; }
    }

    public class SendRequest
    {
        public User User { get; set; }
        public OrderPackage Order { get; set; }
    }

    public class SendResponse : Response
    {
        public string ConfirmationNumber { get; set; }
        public List<Alert> Alerts { get; set; } = new List<Alert>();
    }

    public class OrderStatusRequest
    {
        public User User { get; set; }
        public string OrderKey { get; set; }
    }

    public class OrderStatusResponse : Response
    {
        public string ConfirmationNumber { get; set; }
        public OrderPackage Order { get; set; }
        public bool Synced { get; set; }
        public int SyncedItems { get; set; }
    }

    public class StatsRequest
    {
        public User User { get; set; }
        public StatsData Stats { get; set; }
    }

    public class StatsData
    {
        public string OrderKey { get; set; }
    }

    public class SyncRequest
    {
        public User User { get; set; }
        public string ParentKey { get; set; }
        public JsonElement Package { get; set; }
    }

    /// <summary>The order's customers and types (the app's OrderMetaRequest and PrintRequest).</summary>
    public class OrderRequest
    {
        public User User { get; set; }
        public List<CustomerData> Customers { get; set; }
        public List<OrderTypeData> OrderTypes { get; set; }
    }

    public class OrderMetaResponse : Response
    {
        public List<InstructionData> Instructions { get; set; } = new List<InstructionData>();
    }

    public class PrintResponse : Response
    {
        public List<PrintFormatData> LabelFormats { get; set; } = new List<PrintFormatData>();
        public List<PrintFormatData> ReceiptFormats { get; set; } = new List<PrintFormatData>();
    }
}
