// Stand-in for Unity IAP (UnityEngine.Purchasing): called members only. A billing stand-in that answers UNPAID:
// every purchase ends in the listener's OnPurchaseFailed(product, PaymentDeclined) on a later frame. Only a test's
// own call to UnityPurchasing.CompletePurchaseForTest(productId) makes the store answer paid (ProcessPurchase);
// nothing in src/ or the start calls it. Initialization answers at once with the configured products.
// Restore (Apple extension) answers on a later frame, replaying the purchases this store completed.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }

	public enum AndroidStore { NotSpecified, GooglePlay, AmazonAppStore, SamsungApps }

	public enum PurchaseProcessingResult { Complete, Pending }

	public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, PaymentDeclined, Unknown }

	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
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

	public class ProductDefinition
	{
		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
		public ProductType type { get; private set; }

		public ProductDefinition(string id, ProductType type)
		{
			this.id = id;
			this.storeSpecificId = id;
			this.type = type;
		}
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public bool availableToPurchase { get; private set; }

		internal Product(ProductDefinition definition, bool availableToPurchase)
		{
			this.definition = definition;
			this.availableToPurchase = availableToPurchase;
		}
	}

	public class ProductCollection
	{
		readonly List<Product> m_Products;

		internal ProductCollection(List<Product> products)
		{
			m_Products = products;
		}

		public Product WithID(string id)
		{
			return m_Products.Find(x => x.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		internal PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}
	}

	public class StandardPurchasingModule
	{
		static StandardPurchasingModule s_Instance;

		/// <summary>The Android store the build targets (a build setting; tests may set it).</summary>
		public AndroidStore androidStore { get; set; }

		public static StandardPurchasingModule Instance()
		{
			if (s_Instance == null)
				s_Instance = new StandardPurchasingModule();
			return s_Instance;
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> m_Products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			m_Products.Add(new ProductDefinition(id, type));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		static StoreController s_Store;

		/// <summary>Hands the listener, at once, a controller holding the configured products.</summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			if (builder.m_Products.Count == 0)
			{
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				return;
			}
			s_Store = new StoreController(listener, builder.m_Products);
			listener.OnInitialized(s_Store, s_Store);
		}

		/// <summary>
		/// Test hook only: the store answers paid for productId (a pending purchase of it included):
		/// the listener's ProcessPurchase runs at once. Returns false when the store is not initialized.
		/// </summary>
		public static bool CompletePurchaseForTest(string productId)
		{
			if (s_Store == null)
				return false;
			s_Store.CompletePurchase(productId);
			return true;
		}

		class StoreController : IStoreController, IExtensionProvider, IAppleExtensions
		{
			readonly IStoreListener m_Listener;
			readonly List<Product> m_Products = new List<Product>();
			readonly List<string> m_PendingPurchases = new List<string>();
			readonly List<string> m_PaidProducts = new List<string>();

			public ProductCollection products { get; private set; }

			public StoreController(IStoreListener listener, List<ProductDefinition> definitions)
			{
				m_Listener = listener;
				foreach (ProductDefinition definition in definitions)
					m_Products.Add(new Product(definition, true));
				products = new ProductCollection(m_Products);
			}

			public void InitiatePurchase(Product product)
			{
				string id = product.definition.id;
				m_PendingPurchases.Add(id);
				LaterFrame.Run(() =>
				{
					if (m_PendingPurchases.Remove(id))
						m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				});
			}

			public void CompletePurchase(string productId)
			{
				Product product = products.WithID(productId) ?? new Product(new ProductDefinition(productId, ProductType.NonConsumable), false);
				m_PendingPurchases.Remove(productId);
				if (!m_PaidProducts.Contains(productId))
					m_PaidProducts.Add(productId);
				m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
			}

			public T GetExtension<T>() where T : IStoreExtension
			{
				return this is T extension ? extension : default(T);
			}

			public void RestoreTransactions(Action<bool> callback)
			{
				LaterFrame.Run(() =>
				{
					foreach (string id in m_PaidProducts.ToArray())
						m_Listener.ProcessPurchase(new PurchaseEventArgs(products.WithID(id) ?? new Product(new ProductDefinition(id, ProductType.NonConsumable), false)));
					callback(m_PaidProducts.Count > 0);
				});
			}
		}
	}

	/// <summary>Runs an action on a later frame, from a coroutine on a hidden object (also used by the Android stand-ins).</summary>
	internal class LaterFrame : MonoBehaviour
	{
		static LaterFrame s_Runner;

		public static void Run(Action action, int frames = 1)
		{
			if (!s_Runner)
			{
				GameObject go = new GameObject("StandInLaterFrame");
				go.hideFlags = HideFlags.HideAndDontSave;
				DontDestroyOnLoad(go);
				s_Runner = go.AddComponent<LaterFrame>();
			}
			s_Runner.StartCoroutine(_Run(action, frames));
		}

		static IEnumerator _Run(Action action, int frames)
		{
			for (int i = 0; i < frames; i++)
				yield return null;
			action();
		}
	}
}
