// Stand-in for the supplier's web service: its sample data, read from the JSON files of the data
// folder (suppliers with their users and configuration, customers, order types, categories, items,
// open invoices and bank accounts, and the FTNI payment service's users with their e-pay customers).
using System.Text.Json;

namespace Server;

public class SampleData
{
    public List<SupplierData> Suppliers { get; set; } = new List<SupplierData>();
    public List<CustomerData> Customers { get; set; } = new List<CustomerData>();
    public List<OrderTypeData> OrderTypes { get; set; } = new List<OrderTypeData>();
    public List<CategoryData> Categories { get; set; } = new List<CategoryData>();
    public List<ItemData> Items { get; set; } = new List<ItemData>();
    public List<InvoiceData> Invoices { get; set; } = new List<InvoiceData>();
    public List<BankAccountData> BankAccounts { get; set; } = new List<BankAccountData>();
    public List<FTNIUserData> FTNIUsers { get; set; } = new List<FTNIUserData>();
    public List<SendRuleData> SendRules { get; set; } = new List<SendRuleData>();
    public List<InstructionData> Instructions { get; set; } = new List<InstructionData>();
    public List<PrintFormatData> PrintFormats { get; set; } = new List<PrintFormatData>();
    public List<VersionData> Versions { get; set; } = new List<VersionData>();

    public static SampleData Load(string folder)
    {
        if (!Directory.Exists(folder))
            throw new DirectoryNotFoundException("The server's data folder is missing: " + folder);

        return new SampleData
        {
            Suppliers = read<SupplierData>(folder, "suppliers.json"),
            Customers = read<CustomerData>(folder, "customers.json"),
            OrderTypes = read<OrderTypeData>(folder, "ordertypes.json"),
            Categories = read<CategoryData>(folder, "categories.json"),
            Items = read<ItemData>(folder, "items.json"),
            Invoices = read<InvoiceData>(folder, "invoices.json"),
            BankAccounts = read<BankAccountData>(folder, "bankaccounts.json"),
            FTNIUsers = read<FTNIUserData>(folder, "ftniusers.json"),
            SendRules = read<SendRuleData>(folder, "sendrules.json"),
            Instructions = read<InstructionData>(folder, "instructions.json"),
            PrintFormats = read<PrintFormatData>(folder, "printformats.json"),
            Versions = read<VersionData>(folder, "versions.json"),
        };
    }

    private static List<T> read<T>(string folder, string file)
    {
        string path = Path.Combine(folder, file);
        if (!File.Exists(path))
            return new List<T>();
        return JsonSerializer.Deserialize<List<T>>(File.ReadAllText(path), ServerApp.Json) ?? new List<T>();
    }

    /// <summary>The supplier with this code, in any letter case; null when there is none.</summary>
    public SupplierData FindSupplier(string code) =>
        Suppliers.FirstOrDefault(s => string.Equals(s.Code, code?.Trim(), StringComparison.OrdinalIgnoreCase));
}

public class SupplierData
{
    public string Code { get; set; }
    public string Name { get; set; }
    public string ServiceUrl { get; set; }
    /// <summary>The configuration properties the app's SettingsReader reads, in file order.</summary>
    public Dictionary<string, string> Configuration { get; set; } = new Dictionary<string, string>();
    public List<UserData> Users { get; set; } = new List<UserData>();
    /// <summary>The filters, sorts and parameters of the new-order customer list.</summary>
    public CustomerListData CustomerList { get; set; } = new CustomerListData();
    /// <summary>Order parameters of every order type; a type's own parameters override them.</summary>
    public Dictionary<string, string> OrderParameters { get; set; } = new Dictionary<string, string>();
    /// <summary>The order screen's shortcut buttons: Label shown, Value the item number added.</summary>
    public List<ShortcutData> OrderShortcuts { get; set; } = new List<ShortcutData>();
    /// <summary>The order's totals definitions: "general" ones for the whole order, "group" ones per item group.</summary>
    public List<TotalData> OrderTotals { get; set; } = new List<TotalData>();
    /// <summary>The parameters, filters and sorts of the item browse list.</summary>
    public CustomerListData ItemBrowse { get; set; } = new CustomerListData();

    /// <summary>The user with this id, in any letter case; null when there is none.</summary>
    public UserData FindUser(string userId) =>
        string.IsNullOrWhiteSpace(userId) ? null
        : Users.FirstOrDefault(u => string.Equals(u.UserId, userId.Trim(), StringComparison.OrdinalIgnoreCase));
}

public class UserData
{
    public string UserId { get; set; }
    public string UserType { get; set; }
    public string Application { get; set; }
    public bool Disabled { get; set; }
    public Prompt Prompt { get; set; }
    /// <summary>The numbers of the customers this user orders for.</summary>
    public List<string> Customers { get; set; } = new List<string>();
    /// <summary>The urls of the files the user's configuration lists.</summary>
    public List<string> Assets { get; set; } = new List<string>();
    // Overrides of the supplier's configuration for this user (e.g. HomeScreen).
    public Dictionary<string, string> Configuration { get; set; } = new Dictionary<string, string>();
}

public class CustomerData
{
    public string Number { get; set; }
    public string Name { get; set; }
}

public class OrderTypeData
{
    public string Key { get; set; }
    public string Value { get; set; }
    public string Description { get; set; }
    public bool OnlyOne { get; set; }
    public Dictionary<string, string> Parameters { get; set; } = new Dictionary<string, string>();
    // The type's dashboard tiles (section carousel, grid, bottom or slideout; Parameters is JSON).
    public List<Routes.DashboardItemData> DashboardItems { get; set; } = new List<Routes.DashboardItemData>();
}

public class CustomerListData
{
    public Dictionary<string, string> Parameters { get; set; } = new Dictionary<string, string>();
    public List<FilterData> Filters { get; set; } = new List<FilterData>();
    public List<SortData> Sorts { get; set; } = new List<SortData>();
}

/// <summary>A list filter; a leaf compares the list's Field with its Description by CompareType.</summary>
public class FilterData
{
    public string ParentId { get; set; }
    public string Id { get; set; }
    public string Description { get; set; }
    public string Field { get; set; }
    public int HotAction { get; set; }
    public string CompareType { get; set; }
}

public class ShortcutData
{
    public string Label { get; set; }
    public string Value { get; set; }
}

/// <summary>A totals line: Label and Value are templates with {tokens} the app fills.</summary>
public class TotalData
{
    public string Section { get; set; }
    public string Label { get; set; }
    public string Value { get; set; }
    public bool HideIfNoSRP { get; set; }
}

public class SortData
{
    public string Id { get; set; }
    public string Description { get; set; }
    public int Direction { get; set; }
}

public class CategoryData
{
    public string ID { get; set; }
    public string Description { get; set; }
    public bool HasSubcategories { get; set; }
    public bool BrowseResults { get; set; }
    public bool IsSelectable { get; set; }
    public bool IsDeletable { get; set; }
    /// <summary>The colour of its group of items (hex); null for white.</summary>
    public string Color { get; set; }
    /// <summary>Its item-set PDF in the data folder's "files"; null for none.</summary>
    public string Document { get; set; }
    /// <summary>Null for a top-level category.</summary>
    public string ParentId { get; set; }
}

public class ItemData
{
    public string Number { get; set; }
    public string Description { get; set; }
    public string UPC1 { get; set; }
    public string UPC2 { get; set; }
    public string UPC3 { get; set; }
    public string UPC4 { get; set; }
    public bool AllowTagPrint { get; set; }
    public bool AllowReceiptPrint { get; set; }
    public string SearchKeys { get; set; }
    public decimal SRP1 { get; set; }
    public decimal SRP2 { get; set; }
    public decimal SRP3 { get; set; }
    public decimal Cost1 { get; set; }
    public decimal Cost2 { get; set; }
    public decimal Cost3 { get; set; }
    public string CategoryId { get; set; }
    public List<ItemOptionData> Options { get; set; } = new List<ItemOptionData>();
    /// <summary>The number that replaces this item; null when it is not replaced.</summary>
    public string Substitute { get; set; }
    /// <summary>The quantity from which the app asks for confirmation; 0 for none.</summary>
    public decimal HighQty { get; set; }
    /// <summary>The order type values the item is sold on; empty for all.</summary>
    public List<string> OrderTypes { get; set; } = new List<string>();
}

/// <summary>An item's option: Type picks the app's editor, Options are a list's choices.</summary>
public class ItemOptionData
{
    public string Key { get; set; }
    public string Type { get; set; }
    public string Description { get; set; }
    public List<string> Options { get; set; } = new List<string>();
    public bool Required { get; set; }
}

public class InvoiceData
{
    public string CustomerNumber { get; set; }
    public string InvoiceNumber { get; set; }
    public decimal OpenAmount { get; set; }
    public string InvoiceDate { get; set; }
    public string DueDate { get; set; }
}

public class BankAccountData
{
    public string CustomerNumber { get; set; }
    public string EPayBankId { get; set; }
    public string BankName { get; set; }
    public string AccountMask { get; set; }
    public string ABANumber { get; set; }
}

/// <summary>A user of the FTNI payment service and the supplier's customers it can collect from.</summary>
public class FTNIUserData
{
    public string Username { get; set; }
    public string Password { get; set; }
    public List<EPayCustomerData> Customers { get; set; } = new List<EPayCustomerData>();
}

public class EPayCustomerData
{
    public string CustomerId { get; set; }
    public long EPayCustomerId { get; set; }
}

/// <summary>The newest app version published for a platform.</summary>
public class VersionData
{
    public string Platform { get; set; }
    public string Version { get; set; }
}
