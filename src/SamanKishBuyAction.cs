/*
 * Runs an in-game web purchase by opening the server's buy page in a UniWebView and waiting for
 * the page to post a callback message carrying an invoice number. It then asks the server for that
 * invoice's result and calls the success or fail delegate. The constructor wires the three web
 * view handlers and starts loading at once, so a purchase begins as soon as the object is built. A
 * successful result is kept in the static lastResult for other code to read. Dispose unhooks the
 * handlers and destroys the web view object.
 */
using System;
using System.Linq;
using BestHTTP;
using CodeControl;
using Newtonsoft.Json;
using UnityEngine;
using Object = UnityEngine.Object;

public class SamanKishBuyAction : IDisposable
{
    public SamanKishBuyAction(int packageId, ProductType productType, Action success, Action<string> fail)
    {
        PackageId = packageId;
        ProductType = productType;
        SuccessAct = success;
        FailAct = fail;
        // Reading WebView here creates the web view object, so the handlers attach to the same
        // instance that DoPurchase loads.
        WebView.OnLoadBegin += UniWeb_OnLoadBegin;
        WebView.OnLoadComplete += UniWeb_OnLoadComplete;
        WebView.OnReceivedMessage += UniWeb_OnReceivedMessage;
        DoPurchase();
    }

    /// <summary>
    /// Shared across all instances: it is set on a successful invoice, cleared on a failed one, and
    /// left untouched on errors.
    /// </summary>
    public static InvoiceResult lastResult = null;

    private readonly int PackageId;
    private readonly Action SuccessAct;
    private readonly Action<string> FailAct;
    private ProductType ProductType = ProductType.Gem;

    private int PlayerId
    {
        get { return ValueUtility.Instance.GetPlayer.PlayerId; }
    }

    private string BuyUrl
    {
        get
        {
            // Example: player 12, package 3 and a product type whose value is 1 give the host
            // followed by /Payment/Buy/?playerId=12&packId=3&produtType=1.
            return string.Format("{0}/Payment/Buy/?playerId={1}&packId={2}&produtType={3}",
                                 StaticValue.HostName, PlayerId, PackageId,
                                 (int) ProductType);
        }
    }

    private string GetVerificationUrl(int invoiceId)
    {
        return string.Format("{0}/Api/Payment/GetResult/?invoiceId={1}",
                             StaticValue.HostName, invoiceId);
    }

    private UniWebView _webView;

    private UniWebView WebView
    {
        get
        {
            // Unity's overloaded null check also treats a destroyed component as null, so access
            // after its object is destroyed builds a new one.
            if (_webView == null)
            {
                var webViewObject = new GameObject("WebView");
                _webView = webViewObject.AddComponent<UniWebView>();
                webViewObject.transform.parent = Camera.main.transform;
                // Loading is started by DoPurchase, and autoShowWhenLoadComplete shows the page
                // once it has loaded.
                _webView.loadOnStart = false;
                _webView.zoomEnable = false;
                _webView.backButtonEnable = true;
                _webView.immersiveMode = false;
                _webView.autoShowWhenLoadComplete = true;
            }
            return _webView;
        }
    }

    private void DoPurchase()
    {
        WebView.gameObject.SetActive(true);
        WebView.url = BuyUrl;
        WebView.Load();
    }

    private void UniWeb_OnReceivedMessage(UniWebView webView, UniWebViewMessage message)
    {
        Debug.LogError("OnReceivedMessage");
        Debug.LogError(message.path);
        // Messages with any other path, or a number that is not an integer, are ignored and leave
        // the web view open.
        if (message.path.Equals("callback"))
        {
            Debug.LogError("callback");
            var invoiceString = message.args["number"];
            Debug.LogError(invoiceString);
            int invoiceId;
            if (int.TryParse(invoiceString, out invoiceId))
            {
                Debug.LogError("number");
                WebView.Hide(false, UniWebViewTransitionEdge.None, 0.4f, null);
                Object.Destroy(WebView.gameObject);
                // Only a Finished request is handled; any other final state calls neither
                // delegate.
                var req = new CHTTPRequest(new Uri(GetVerificationUrl(invoiceId)), HTTPMethods.Get, (request, response) =>
                {
                    if (request.State == HTTPRequestStates.Finished)
                    {
                        var result = JsonConvert.DeserializeObject<InvoiceResult>(response.DataAsText);
                        if (string.IsNullOrEmpty(result.Error))
                        {
                            if (result.Invoice != null)
                            {
                                switch (result.Invoice.Consequently)
                                {
                                    // Four outcomes count as failure and pass their enum name to
                                    // the fail delegate; only Successful stores the result and
                                    // calls the success delegate.
                                    case ConsequentlyBuy.Unfinished:
                                    case ConsequentlyBuy.DoubleRefrenceNumber:
                                    case ConsequentlyBuy.BanckServerError:
                                    case ConsequentlyBuy.BadRequestError:
                                        Debug.LogError("fail");
                                        lastResult = null;
                                        FailAct(result.Invoice.Consequently.ToString());
                                        break;
                                    case ConsequentlyBuy.Successful:
                                        Debug.LogError("success");
                                        lastResult = result;
                                        SuccessAct();
                                        break;
                                }
                            }
                            else
                            {
                                FailAct("id is not correct or user tries to get item again");
                            }
                        }
                        else
                        {
                            FailAct(result.Error);
                            Debug.LogError("error");
                            // The fail delegate has already run when this exception is thrown
                            // inside the response callback.
                            throw new Exception(result.Error);
                        }
                    }
                });
                req.Send(false, true);
            }
        }
    }

    private void UniWeb_OnLoadComplete(UniWebView webView, bool success, string errorMessage)
    {
        WebView.Show(true, UniWebViewTransitionEdge.Top, 0.01f, () => { });
    }

    private void UniWeb_OnLoadBegin(UniWebView webView, string loadingUrl)
    {
        // The URL bar shows a fixed display address in place of the host. The host is checked
        // first in its https form and then with https replaced by http; any other address is shown
        // as loaded.
        if (loadingUrl.Contains(StaticValue.HostName))
        {
            webView.SetUrlEditorText(loadingUrl.Replace(StaticValue.HostName, "https://shop.example"));
        }
        else if (loadingUrl.Contains(StaticValue.HostName.Replace("https", "http")))
        {
            webView.SetUrlEditorText(loadingUrl.Replace(StaticValue.HostName.Replace("https", "http"), "https://shop.example"));
        }
        else
        {
            webView.SetUrlEditorText(loadingUrl);
        }
    }

    public void Dispose()
    {
        if (WebView != null)
        {
            WebView.OnLoadBegin -= UniWeb_OnLoadBegin;
            WebView.OnLoadComplete -= UniWeb_OnLoadComplete;
            WebView.OnReceivedMessage -= UniWeb_OnReceivedMessage;
            Object.Destroy(WebView.gameObject);
            _webView = null;
        }
        GC.SuppressFinalize(this);
    }
}
