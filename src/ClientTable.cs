/*
 * A client-side table that changes the board only in response to server messages, and sends local
 * player input to the server instead of resolving it locally. ClientManager calls StartGame once,
 * then the other public methods in sequence order. The input overrides PlayerTurn, PressButtonPlay
 * and PressSuit turn off input and pass the action on through ClientManager.SendTurn. The
 * countdown coroutine is kept in timeoutEnumerator, so a later move, state change or round end can
 * stop it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;



public class ClientTable : Table
{  
    public IEnumerator timeoutEnumerator;
    /// <summary>
    /// Whether the previous active state belonged to the local player; the turn sound plays only
    /// when the turn returns after someone else's.
    /// </summary>
    bool isPlayerLastTurn;

    public void StartGame(ServerMessage.StartGame msg)
    {
        Debug.Log("ClientTable StartGame");
        Initialize();
        
        // List hands - Player
        List<Player> players = new List<Player>();        
        for (int i = 0; i < msg.playersId.Length; i++)
        {            
            players.Add(new Player(msg.playersId[i], msg.playerNames[i], this));          
        }

        // Order players
        for (int i = 0; i < players.Count; i++)
        {
            // Rotates the list until the local player is first. Example: ids [7,3,9] with playerId
            // 3: 7 moves to the end, giving [3,9,7], and the loop stops. ChangeState later looks
            // in hands[0] for the local player.
            if(players[0].id == msg.playerId)
                break;

            players.Add(players[0]);
            players.RemoveAt(0);
        }

        GameManager.instance.OpenGameboard();

        ruleSet = JsonUtility.FromJson<RuleSet>(msg.ruleSet);

        isGameOverShown = false;

        SetHands(players);
    }
   
    public void StartRound(ServerMessage.StartRound msg)
    {        
        List<Card> playPile = new List<Card>();
        for (int i = 0; i < msg.playPile.Length; i++)
        {
            playPile.Add(msg.playPile[i]);
        }

        StartRound(playPile);
    }
    public void Move(ServerMessage.Move msg)
    {
        // A move ends any running turn countdown and hides the suit selector.
        StopCountdown();
        Move(msg.sourcePileId, msg.cardId, msg.targetPileId);
    }

    public void ChangeState(ServerMessage.ChangeState msg)
    {
        StopCountdown();

        queue = GetHand(msg.queuePlayerId);
        SwitchSemafor(queue);

        nDrawCards = msg.nDrawCards;
        requiredSuit = msg.requiredSuit;
        requiredRank = msg.requiredRank;
        canTakeCard = msg.canTakeCard;

        CheckDirection(msg.isClockwise);        

        SetGameState((GameState)msg.gameState);

        if (msg.isPlayerActive)
        {
            // The turn is the local player's only if the first seat holds the player whose id
            // matches queuePlayerId.
            if(hands[0].player != null && hands[0].player.id == msg.queuePlayerId)
            {
                if(isPlayerLastTurn == false)
                    gm.soundManager.PlayYourTurn();

                isPlayerLastTurn = true;
                StartCoroutine(HumanTurn());
            }                     
            else
            {
                isPlayerLastTurn = false;
            }            
        }
    }

    public void EndRound(ServerMessage.EndRound msg)
    {
        StopCountdown();

        Hand winnerSeat = GetHand(msg.winnerId);

        // playerIDs, roundScores, scores, wasScoreResets and isGameOvers are parallel arrays read
        // with the same index.
        for (int i = 0; i < msg.playerIDs.Length; i++)
        {
            Hand seat = GetHand(msg.playerIDs[i]);

            seat.player.roundScore = msg.roundScores[i];
            seat.player.score = msg.scores[i];
            seat.player.wasScoreReset = msg.wasScoreResets[i];
            seat.player.isGameOver = msg.isGameOvers[i];

            if (seat == winnerSeat)
                StartCoroutine(ShowSeatSummary(seat, true));
            else
                StartCoroutine(ShowSeatSummary(seat, false));
        }

        SetGameState((GameState)msg.gameState);

        StartCoroutine(ShowResult(winnerSeat));
    }
    
    public override void PlayerTurn(CardControl cardControl)
    {
        // Input is turned off before sending, so the player cannot act twice while waiting for the
        // server.
        UnsetPlayerTurn();
        ClientManager.instance.SendTurn(0, cardControl.card, string.Empty);

        //After move before queue change, so the card still animates
        cardControl.SetPositionOfTransform(queue.transform, discardPile.transform,
                Quaternion.Euler(discardPile.rotation));
    }
    public override void PressButtonPlay()
    {
        UnsetPlayerTurn();

        ClientManager.instance.SendTurn(2, null, string.Empty);
    }
    public override void PressSuit(string suit)
    {
        isPlayerOrderSuit = true;
        UnsetPlayerTurn();

        ClientManager.instance.SendTurn(1, null, suit);
    }

    public void StartCountdown(ServerMessage.TimeoutCountdown msg)
    {
        // The timeout sound plays only on the local player's turn, but the countdown runs on
        // whichever seat queue holds.
        if (isPlayerTurn)
        {
            gm.soundManager.PlayTimeout();
        }

        timeoutEnumerator = queue.CountPlayerTimeout(msg.time);
        StartCoroutine(timeoutEnumerator);
    }
    void StopCountdown()
    {
        UnsetPlayerTurn();
        suitSelector.Hide();
        if (timeoutEnumerator != null)
        {            
            // Hides the countdown display of the current queue seat; StopCoroutine needs the same
            // enumerator instance that StartCountdown started.
            queue.canvasGroup.alpha = 0;
            StopCoroutine(timeoutEnumerator);            
        }
    }
    public void RemovePlayerByTimeout(ServerMessage.PlayerRemovedByTimeout msg)
    {
        GetHand(msg.playerId).RemovePlayerByTimeout();
    }
}
