using System;
using System.Collections;
using IQ;
using SELRANEX;
using UnityEngine;
using Debug = UnityEngine.Debug;

/// <summary>
/// Turns a lost server connection into a retry loop and, if the client stays offline past a grace
/// period, a Fixing Error dialog.
/// </summary>
public class PokerErrorManager
{
    #region Static data

    // Seconds to wait before checking whether client has recovered from error
    private const float SECONDS_TO_WAIT_BEFORE_ERROR_DIALOG = 3f;
    
    // Seconds to wait before trying to connect again to server
    private const float SECONDS_TO_WAIT_BEFORE_RECONNECT = 3f;

    #endregion

    #region Instance data

    // If we start recovery process, e.g. there is error going on
    private bool _recoveryInProgress;

    // How many times we tried to connect to socket
    private int _connectionRetries;

    #endregion

    /// <summary>
    /// Subscribes for the lifetime of the instance; the handlers are never removed except the
    /// disconnect handler on the two skipped codes.
    /// </summary>
    public PokerErrorManager()
    {
        SELRANEX.Debug.Log("Created PokerErrorManager");
        _recoveryInProgress = false;

        PokerIQLogic.Instance.IQFront.authenticationModel.DisconnectedEvent += HandleDisconnectedEvent;
        PokerIQLogic.Instance.IQFront.authenticationModel.AuthenticatedEvent += HandleAuthenticatedEvent;
        PokerIQLogic.Instance.IQFront.authenticationManager.ReconnectSuccessEvent += HandleReconnectSuccessEvent;
    }

    private void HandleReconnectSuccessEvent()
    {
        SELRANEX.Debug.LogFormat("Client recovered succesfully from disconnect");

        _recoveryInProgress = false;

        if (DialogManager.CurrentDialogType == DialogUIControllerActual.DialogsAvailable.FixingError)
        {
            DialogManager.CurrentDialog.HideDialog();
        }
    }

    /// <summary>
    /// Only a successful authentication during recovery sends the client back to the lobby; a
    /// normal login, and a client that has not reached the lobby yet (no state: the server's
    /// status change brings it there after its login), are left alone.
    /// </summary>
    private void HandleAuthenticatedEvent(bool authenticated)
    {
        if (!authenticated || !_recoveryInProgress || StateEngine.CurrentState == null)
        {
            return;
        }
        
        // Client authenticated and current state is error
        // Go to lobby
        SELRANEX.Debug.LogFormat("Client authenticated succesfully after error. Move client to lobby.");
        StateEngine.ChangeState(StateEngine.LOBBY);
    }

    /// <summary>
    /// Code 10 and a going-away close (-1000 with 1001 in the message) stop listening for
    /// disconnects, so later drops get no recovery.
    /// </summary>
    private void HandleDisconnectedEvent(int aCode, string aReason, string aMessage, bool aDisconnect)
    {
        // User logged in from some other device. Don't handle this as error recovery.
        if (aCode == 10)
        {
            SELRANEX.Debug.LogWarning("User logged in from another device. Skipping 'error' recovery.");
            
            // Unregister event listeners
            PokerIQLogic.Instance.IQFront.authenticationModel.DisconnectedEvent -= HandleDisconnectedEvent;
            return;
        }

        // The endpoint is going away
        if (aCode == -1000 && aMessage.Contains(1001.ToString()))
        {
            SELRANEX.Debug.LogWarning("The endpoint is going away, either because of a server failure or because the browser is navigating away from the page that opened the connection. Skipping 'error' recovery.");
            
            // Unregister event listeners
            PokerIQLogic.Instance.IQFront.authenticationModel.DisconnectedEvent -= HandleDisconnectedEvent;
            return;
        }

        SELRANEX.Debug.LogFormat("Client lost connection to server, waiting few seconds for reconnect");
        Loom.Current.StartCoroutine(ShowErrorDialog());
    }

    /// <summary>
    /// The _recoveryInProgress check keeps repeated disconnects from starting a second retry loop.
    /// </summary>
    private IEnumerator ShowErrorDialog()
    {
        if (_recoveryInProgress)
        {
            // Already trying to recover like mad.
            yield break;
        }

        // Retry connection
        Loom.Current.StartCoroutine(RetryConnection());
        
        // Wait few seconds before showing error dialog
        yield return new WaitForSeconds(SECONDS_TO_WAIT_BEFORE_ERROR_DIALOG);

        // RetryConnection clears the flag once online, so a reconnect within the 3 seconds skips
        // the dialog.
        if (!_recoveryInProgress)
        {
            SELRANEX.Debug.LogFormat("Connection re-established before client showed Fixing Error dialog");
            yield break;
        }

        // Didn't recover in time
        DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.FixingError);
    }

    /// <summary>
    /// The wait between attempts grows by one second per retry, capped at 5: retry 1 waits 2s,
    /// retry 4 and later wait 5s.
    /// </summary>
    private IEnumerator RetryConnection()
    {
        _recoveryInProgress = true;

        // The loop checks IsOnline only after a full attempt, so at least one close-and-reconnect
        // always happens even if already online.
        do
        {
            _connectionRetries++;
            SELRANEX.Debug.LogFormat("Retrying connection (retry: #{0})", _connectionRetries);

            // Disconnect first
            PokerIQLogic.Instance.IQFront.Disconnect();

            // Wait a small moment
            yield return new WaitForSeconds(.5f);

            // Connect
            PokerIQLogic.Instance.IQFront.authenticationManager.Authenticate(false);
            
            // Wait few seconds more for the client to (re)connect
            yield return new WaitForSeconds(Mathf.Min(5, 1+_connectionRetries));
        }

        // Keep retrying until we are online
        while (!PokerIQLogic.Instance.IQFront.server.IsOnline);

        // Resetting the counter makes the next outage start again from the short 2 second wait.
        _connectionRetries = 0;
        _recoveryInProgress = false;

        // Hides the dialog only if Fixing Error is the current one, so an unrelated dialog stays
        // open.
        if (DialogManager.CurrentDialogType == DialogUIControllerActual.DialogsAvailable.FixingError)
        {
            DialogManager.CurrentDialog.HideDialog();
        }
    }
}
