// Stand-in for UnityEngine.Purchasing, the app-store billing service, which can't be had here.
// Billing is not rebuilt: the store answers every purchase unpaid (PaymentDeclined) and restores
// nothing. Only a test's own call to StoreStandIn.AnswerPaid makes it answer a purchase as paid;
// prices come only from StoreStandIn.Prices, which a test fills.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable
    }

    public enum PurchaseProcessingResult
    {
        Complete,
        Pending
    }

    public enum PurchaseFailureReason
    {
        PaymentDeclined
    }

    public enum InitializationFailureReason
    {
        PurchasingUnavailable
    }

    public interface IStoreExtension { }

    public interface IAppleExtensions : IStoreExtension
    {
        void RestoreTransactions(Action<bool> callback);
    }

    public interface IExtensionProvider
    {
        T GetExtension<T>() where T : IStoreExtension;
    }

    public interface IStoreController
    {
        ProductCollection products { get; }
        void InitiatePurchase(Product product);
    }

    public interface IStoreListener
    {
        void OnInitialized(IStoreController controller, IExtensionProvider extensions);
        void OnInitializeFailed(InitializationFailureReason error);
        PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
        void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
    }

    public class ProductDefinition
    {
        public string id { get; internal set; }
        public string storeSpecificId { get; internal set; }
    }

    public class ProductMetadata
    {
        public string isoCurrencyCode { get; internal set; }
        public decimal localizedPrice { get; internal set; }
    }

    public class Product
    {
        public ProductDefinition definition { get; internal set; }
        public ProductMetadata metadata { get; internal set; }
        public bool availableToPurchase { get; internal set; }

        /// <summary>HOST: a product as the store describes it, priced from StoreStandIn.Prices.</summary>
        public Product(string id)
        {
            definition = new ProductDefinition { id = id, storeSpecificId = id };
            StoreStandIn.Prices.TryGetValue(id, out var price);
            metadata = new ProductMetadata { isoCurrencyCode = price.Item1 ?? "", localizedPrice = price.Item2 };
            availableToPurchase = true;
        }
    }

    public class ProductCollection
    {
        internal readonly List<Product> all = new List<Product>();

        /// <summary>The product with that id, or null.</summary>
        public Product WithID(string id)
        {
            return all.FirstOrDefault(p => p.definition.id == id);
        }
    }

    public class PurchaseEventArgs
    {
        public Product purchasedProduct { get; private set; }

        public PurchaseEventArgs(Product purchasedProduct)
        {
            this.purchasedProduct = purchasedProduct;
        }
    }

    public interface IPurchasingModule { }

    public class StandardPurchasingModule : IPurchasingModule
    {
        public static StandardPurchasingModule Instance()
        {
            return new StandardPurchasingModule();
        }
    }

    public class ConfigurationBuilder
    {
        internal readonly List<string> ids = new List<string>();

        public static ConfigurationBuilder Instance(IPurchasingModule first)
        {
            return new ConfigurationBuilder();
        }

        public ConfigurationBuilder AddProduct(string id, ProductType type)
        {
            ids.Add(id);
            return this;
        }
    }

    public static class UnityPurchasing
    {
        /// <summary>Answers OnInitialized with the builder's products.</summary>
        public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
        {
            var store = new StoreStandIn(listener);
            store.products.all.AddRange(builder.ids.Select(id => new Product(id)));
            listener.OnInitialized(store, store);
        }
    }

    /// <summary>The store the stand-in answers as: unpaid unless a test calls AnswerPaid.</summary>
    public sealed class StoreStandIn : IStoreController, IExtensionProvider, IAppleExtensions
    {
        static bool paid;

        /// <summary>HOST: price by product id: currency code and localized price. Empty unless a test fills it.</summary>
        public static readonly Dictionary<string, (string, decimal)> Prices = new Dictionary<string, (string, decimal)>();

        private readonly IStoreListener listener;

        internal StoreStandIn(IStoreListener listener)
        {
            this.listener = listener;
        }

        /// <summary>For tests only: whether purchases are answered as paid. Nothing else sets it.</summary>
        public static void AnswerPaid(bool value)
        {
            paid = value;
        }

        public ProductCollection products { get; } = new ProductCollection();

        public void InitiatePurchase(Product product)
        {
            if (paid)
            {
                listener.ProcessPurchase(new PurchaseEventArgs(product));
            }
            else
            {
                listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
            }
        }

        public T GetExtension<T>() where T : IStoreExtension
        {
            return (T)(object)this;
        }

        /// <summary>Nothing to restore: answers false.</summary>
        public void RestoreTransactions(Action<bool> callback)
        {
            callback(false);
        }
    }
}
