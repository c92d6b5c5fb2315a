using System;
using UnityEngine;
using Loot;
using System.Linq;
using System.Net;

public static class Backend
{
    private static BackendImpl m_Backend = null;
    private static bool m_initializedSuccessfully = false;
	private static string m_Host;
	
	private static LiveServerType m_LiveServerType = LiveServerType.Undefined;
	
	public enum LiveServerType
	{
		Undefined,
		TeldeTor,
	};

    public readonly static string ProtocolVersion; // The server-provided protocol for this particular version of the app
    public readonly static FacebookAppId FacebookAppId;
    public readonly static FacebookAppSecret FacebookAppSecret;

    static Backend()
    {
		m_Host = "http://devserver.example:80";    
    	ProtocolVersion = "0";
        FacebookAppId = new FacebookAppId("YOUR_FACEBOOK_APP_ID");
        FacebookAppSecret = new FacebookAppSecret("YOUR_FACEBOOK_APP_SECRET");
    }

	public enum ServerType
	{
		None,		// not connected
		Live,		// either cloud or LAN
		Offline,	// device-based
	};

	internal delegate void BackendConnectionAvailableDelegate(ServerType type);
	internal static event BackendConnectionAvailableDelegate OnBackendConnectionAvailable = null;
	
	public static BackendImpl Op
	{
		get { return m_Backend; }
	}

    public static bool InitializedSuccessfully
    {
        get { return m_initializedSuccessfully; }
    }

	public static ServerType Server
	{
		get 
		{
			ServerType type = ServerType.None;
			if (m_Backend != null)
			{
				type = m_Backend.ServerType;
			}
			return type;
		}
	}

	internal static void Connect(ServerType serverType)
	{
        if (Server != serverType)
        {
	
		    switch (serverType)
		    {
		        case ServerType.Live:
		        	if (m_LiveServerType == LiveServerType.TeldeTor)
		        	{
			            m_Backend = new TeldeTorBackend(m_Host, ProtocolVersion);
					}
					else
					{
					#if UNITY_EDITOR
						Debug.LogError("You haven't specified a LiveServerType!!! See /Modules/Backend/OnlineDefines.cs");
					#endif
					}
		            break;
		        case ServerType.Offline:
		            m_Backend = new OfflineBackend(m_Host, ProtocolVersion);
		            break;
		        case ServerType.None:
		            m_Backend = null;
                    m_initializedSuccessfully = false;
		            break;
		        default:
		            m_Backend = null;
		            break;
		    }
		
			BackendConnectionAvailableDelegate backendCallback = OnBackendConnectionAvailable;
			if (m_Backend != null && backendCallback != null)
			{
				backendCallback(m_Backend.ServerType);
			}
        }
	}

    public static void Invalidate()
    {
        m_Host = null;
        m_LiveServerType = LiveServerType.Undefined;
        m_Backend = null;
        m_initializedSuccessfully = false;
    }
	
	public static string ParseBackendPurchaseError(BackendError backendError, PurchaseError purchaseError)
	{
		switch (backendError)
		{
			case BackendError.BackendServerUnresponsive :
				return "Couldn't connect to the server to make this purchase. Please try later!";
				
			case BackendError.InternetConnectionFailed :
				return "Couldn't connect to the Internet to make the purchase. Please make sure your device has a solid connection.";
			
			case BackendError.AuthNetworkCredentials :
				return "Purchase failed! Please try logging out and in again.";
			
			case BackendError.AppIsNotAllowed :
			case BackendError.InvalidSessionOrPlayer :
				return "Unable to confirm purchase with your current login credentials. Please try logging out and in again.";
			
			case BackendError.BadRequest :
			case BackendError.ParsingFailed:
				return "Your session has timed out. Make sure you are logged into only one device and try your purchase again.";
			
		    case BackendError.WrongVersion :
				return "Game version seems to be out of date for making this purchase! Please try logging out, closing the app, restarting it and installing any updates.";
			
			case BackendError.Unknown :
				return "Unknown error occurred. Please try again.";
			
			default :
				break;
		}
		
		switch (purchaseError)
		{
			case PurchaseError.Cancelled :
				return "Purchase cancelled.";
			
			case PurchaseError.CannotExceedMax :
				return "You already possess the maximum of this type of product!";
			
			case PurchaseError.DoesNotMeetNeeds :
				return "Sorry, you don't currently qualify to purchase this product!";
			
			case PurchaseError.NoMatchingProduct :
				return "The server could not locate a product of this type. You may need to close the store or restart the game to get the latest product information.";
			
			case PurchaseError.ProductListUnavailable :
				return "Unable to get the latest list of products. Please try again later.";
			
			case PurchaseError.AlreadyOwns :
				return "You already own everything in this product.";
			
			case PurchaseError.ReceiptDuplicate :
			case PurchaseError.ReceiptInvalid :
			case PurchaseError.ReceiptUnredeemed :
				return "There was a problem confirming purchase of the product. Please try again later.";
			
			case PurchaseError.Unknown:
			case PurchaseError.UnknownStore:
			case PurchaseError.TransactionError:
			case PurchaseError.ServerError:
			default :
				return "There was a server error while making your purchase. Please try again later.";
		}
	}

	public static void Initialize()
	{
		if(OnlineDefines.Initialized == true)
		{
			m_Host = OnlineDefines.LiveServerAddress;
			m_LiveServerType = OnlineDefines.LiveServerType;
			m_initializedSuccessfully = true;
			Connect(ServerType.Live);
		}
		else
		{
			Connect(ServerType.Offline);
		}
	}
	
	internal static IPAddress LookupIPAddress(string rawLocator)
	{
		IPAddress output = null;
		if ((string.IsNullOrEmpty(rawLocator) == false) && (IPAddress.TryParse(rawLocator, out output) == false))
		{
			Uri host;
			if (Uri.TryCreate(rawLocator, UriKind.Absolute, out host))
			{
				output = LookupIPAddress(host);
			}
		}
		return output;
	}
	
	internal static IPAddress LookupIPAddress(Uri url)
	{
		IPAddress output = null;
		if ((url != null) && (string.IsNullOrEmpty(url.DnsSafeHost) == false))
		{ // Extract a single IPAddress and ignore the rest.
			try
			{
				output = System.Net.Dns.GetHostAddresses(url.DnsSafeHost).FirstOrDefault();
			}
			catch (System.Net.Sockets.SocketException)
			{
				output = null;
			}
		}
		return output;
	}
}
