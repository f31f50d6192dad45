/*
 * Demo MonoBehaviour that wires an HTTP front for Facebook login and an AServ front for socket
 * traffic and purchases, then maps keys to sample calls. Awake sets the app id and initializes
 * Loom before Start builds the fronts. Start attaches the config model, action controller and
 * event handlers, then starts Facebook init, whose completion starts authentication. Each time the
 * socket connects, ServerConnectedEvent sends a hello through the connection controller.
 */
using System.Collections;
using System.Linq;
using Facebook.Unity;
using IQ;
using IQ.JSON;
using UnityEngine;
using UnityEngine.UI;

namespace MyGame {

	public class IQExample : MonoBehaviour {
		private ServerIO _server;
		private IQFrontAServ IQAserv;
		private IQFrontHTTP IQHTTP;

		public GameObject faceSprite;
		public Image centerImage;

		private void Awake() {
			Config.APP_ID = "YOUR_FACEBOOK_APP_ID";
			Loom.Initialize();
		}

		private void Start() {
			IQHTTP = new IQFrontHTTP();
			IQAserv = new IQFrontAServ();
			IQAserv.configModel = new ConfigModel(IQAserv);
			// Actions from the server go to the nested ActionController, which adds no handling of
			// its own.
			IQAserv.SetActionController(new ActionController());
			IQAserv.server.ServerConnectedEvent += aConnected => IQAserv.aservConnController.Hello();
			IQHTTP.authenticationModel.AuthenticatedEvent += HandleAuthenticatedEvent;
			IQAserv.productManager.PurchaseFailedEvent += HandlePurchaseFailedEvent;
			IQAserv.productManager.PurchaseSuccessEvent += HandlePurchaseSuccessEvent;
			Debug.Log("Starting game");
			Debug.Log("Config game: " + Config.GAME_NAME);
			IQHTTP.facebookManager.Init(Config.APP_ID, new InitDelegate(HandleInitReady));
		}

		private void HandleInitReady() {
			Debug.Log("Facebook Init ready");
			// Authentication starts only after Facebook init reports ready.
			IQHTTP.authenticationManager.Authenticate(false, null);
		}

		private void HandleAuthenticatedEvent(bool aAuthenticated) {
			StartCoroutine(WaitAndPrint());
		}

		private IEnumerator WaitAndPrint() {
			yield return new WaitForSeconds(3f);
			Debug.Log("We have authenticated.. still here");
		}

		private void Update() {
			if (Input.GetKeyDown(KeyCode.P)) {
				Bundle bundle = IQAserv.bundleModel.GetBundle("chips_s_a");
				IQAserv.productManager.PurchaseProduct(bundle, null);
			} else if (Input.GetKeyDown(KeyCode.A)) {
				// Sends a purchase request with payment id "0" as a single message through the
				// AServ front.
				var request = new IQPurchaseRequest();
				request.payment_id = "0";
				IQMessage message = new IQSingleMessage("purchase", request);
				IQAserv.MakeRequest(message);
			} else if (Input.GetKeyDown(KeyCode.F)) {
				var players = IQAserv.playersModel.playersCurrent;
				// Picks a random key index; for example, 3 players gives Next(3), in 0..2. With no
				// players, indexing the empty key list throws.
				int playerId = players.Keys.ToList()[new System.Random().Next(players.Count)];
				IQ.Player player = players[playerId];
				Debug.Log("Random player: " + player.firstName);
				ProfilePictureCache.Instance.LoadProfilePictureToImage(player, faceSprite.GetComponent<Image>(), null, false);
			} else if (Input.GetKeyDown(KeyCode.G)) {
				IQAserv.facebookManager.PublishFeed("ACHIEVEMENT_ALLIN_1", null, null);
			} else if (Input.GetKeyDown(KeyCode.B)) {
				IQAserv.authenticationManager.Authenticate(false, null);
			} else if (!Input.GetKeyDown(KeyCode.R) && Input.GetKeyDown(KeyCode.T)) {
				Debug.Log(IQHTTP.timeModel.UnixTime);
				IQHTTP.GetController<IQTimeController>().Time();
			}
		}

		private void HandlePurchaseFailedEvent(string aError, string aSource) {
			Debug.LogWarning("Purchase failed: " + aError);
		}

		private void HandlePurchaseSuccessEvent(Bundle aBundle, string aSource) {
			Debug.Log("Purchase success");
			Debug.Log("Bundle: " + aBundle.title + " (" + aBundle.description + ")");
		}

		private void OnDestroy() {
		}

		// Takes the server's action commands unhandled; Hello sends the last message number it saw.
		private class ActionController : AServActionController {
		}
	}
}
