/*
 * Shows friends' scores as avatars along a horizontal bar. On each FRIEND score change it clears
 * old avatars, picks the own user, up to three friends at or below that score and the first friend
 * above it, sets the bar's min and max scores and labels, then places each avatar by interpolating
 * between the bar's left and right edges. The listener is attached in Start and removed in
 * OnDestroy.
 */
using UnityEngine;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using UnityEngine.UI;
using IQ;
using SELRANEX;
using Debug = SELRANEX.Debug;

public class WealthBar : MonoBehaviour
{
    public GameObject avatars;
    public GameObject playerAvatarPrefab;
    public RectTransform wealthBar;
    public Text minValue;
    public Text maxValue;

    //===============================================================================
    // convert score to position along the bar
    //===============================================================================
    float _minPosition;
    float _maxPosition;
    long _minScore;
    long _maxScore;


    //===============================================================================
    // Unity setup
    //===============================================================================

    void Start()
    {
        PokerIQLogic.Instance.IQFront.scoreModel.ChangedEvent += HandleScoreChanged;

        // Positions span half the rect width either side of centre, e.g. a 400-wide rect gives
        // -200 to 200; width is read only once here.
        _minPosition = (GetComponent<RectTransform>().rect.width * -.5f);
        _maxPosition = (GetComponent<RectTransform>().rect.width * .5f);
    }

    void HandleScoreChanged(ScoreModel.ScoreType aType, bool aRelatedToRank)
    {
        // Only FRIEND score changes rebuild the bar.
        if (aType != ScoreModel.ScoreType.FRIEND) return;

        //clear the avatars
        foreach (Transform child in avatars.transform)
        {
            // The template keeps its own name and survives; Instantiate adds "(Clone)" to copies,
            // so those are destroyed.
            if (child.gameObject.name != playerAvatarPrefab.name)
                Destroy(child.gameObject);
        }

        Debug.Log("Score Changed ---------------------------");
        IQ.Player user = PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser();
        IList<IQ.Player> friendScores = PokerIQLogic.Instance.IQFront.scoreModel.GetFriendScores(0, true);

        // now build list of friends to display:
        // - three friends with scores just below (or equal to) current player
        IQ.Player bestFriend = friendScores.FirstOrDefault(player => player.Score > user.Score);
        // Excludes the user; the last of these sets the bar minimum.
        var lowerFriends = friendScores.Where(player => player.id != user.id && player.Score <= user.Score).Take(3).ToList();
        // set the minimum value of the bar
        _minScore = 0;
        if (lowerFriends.Count > 0)
        {
            Debug.Log("Setting minvalue to " + lowerFriends[lowerFriends.Count - 1].Score);
            _minScore = lowerFriends[lowerFriends.Count - 1].Score;
        }
        if (bestFriend != null)
        {
            Debug.Log("Setting max value to " + bestFriend.Score + " (" + bestFriend.FullName + ")");
            _maxScore = bestFriend.Score;
        }
        else
        {
            // No friend above and none below, or the lowest friend has 0: fall back to a fixed
            // 10,000,000 maximum.
            if (_minScore == 0)
            {
                Debug.Log("Setting max value to 10 million");
                _maxScore = 10000000;
            }
                
            else
            {
                Debug.Log("Setting max value to my score");
                // Friends only below: the user is the top and lands at the right end.
                _maxScore = user.Score;
            }
        }

        // The stepped amount is compacted to a pair whose Key and Value are joined after a dollar
        // sign.
        maxValue.text = "$" + PokerMisc.CompactChipAmount(PokerMisc.SteppedChipAmount(_maxScore)).Key + PokerMisc.CompactChipAmount(PokerMisc.SteppedChipAmount(_maxScore)).Value;
        minValue.text = "$" + PokerMisc.CompactChipAmount(PokerMisc.SteppedChipAmount(_minScore)).Key + PokerMisc.CompactChipAmount(PokerMisc.SteppedChipAmount(_minScore)).Value;

        //add player to list of avatars to render
        lowerFriends.Add(user);
       
        foreach (var player in lowerFriends)
        {
            Debug.Log("instantiating competitor " + player.FullName + " " + player.Score + " (/ " + _maxScore + ")");
                
            //and place every avatar along the bar right ... well ... there. you can't tell me where to be!
            double avatarRatio = _maxScore == _minScore ? 1 : ((double)player.Score - _minScore) / (_maxScore - _minScore);
            // A ratio above 1 occurs when the user's score exceeds the 10,000,000 fallback;
            // Mathf.Lerp would clamp anyway.
            if (avatarRatio > 1)
            {
                Debug.LogWarning("Calcuation error. Assuming maximum score.");
                avatarRatio = 1;
            }
            float avatarXPos = Mathf.Lerp(_minPosition, _maxPosition, (float)avatarRatio);
            Debug.Log("Position offset for " + player.FullName + ": " + avatarRatio + "(min: " + _minPosition + ", max: " + _maxPosition + ", offset: " + avatarXPos + ")");

            var avatarObj = Instantiate(playerAvatarPrefab);
            // After the first rebuild the template is inactive, so clones copy that state and must
            // be switched on.
            avatarObj.SetActive(true);
            avatarObj.transform.SetParent(avatars.transform, true);
            // Scale and position are set after parenting so the bar's local space applies.
            avatarObj.transform.localScale = Vector3.one;
            avatarObj.transform.localPosition = new Vector3(avatarXPos, playerAvatarPrefab.transform.localPosition.y, 0);

            avatarObj.GetComponent<PlayerAvatar>().Init(player);
        }

        // Hides the template so only clones show.
        playerAvatarPrefab.SetActive(false);
    }

    void Update()
    {
        
    }

    void OnDestroy()
    {
        // Unsubscribing stops the score model from calling into this destroyed component.
        PokerIQLogic.Instance.IQFront.scoreModel.ChangedEvent -= HandleScoreChanged;
    }
}
