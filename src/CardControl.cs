/*
 * Drives one card's on-screen object. It picks the face and back sprites from the chosen deck and
 * back preferences, eases the card toward a target local position and rotation each frame, and
 * swaps face and back as the rotation crosses edge-on. SetCard must run before the other methods,
 * because it does the one-time image setup they rely on. Pointer clicks and drags are checked
 * against the owning Table, which decides whether the card may be selected, played or taken and
 * receives the resulting turn.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class CardControl : MyMonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IPointerDownHandler, IPointerClickHandler
{
    private Image image;
    private Image childImage;

    public Sprite faceSprite;
    public Sprite backSprite;
    private DeckItem deckItem;

    private Vector3 targetPosition;
    /// <summary>
    /// Starts turned 180 degrees about Y, so a card that has not been positioned yet counts as
    /// showing its back.
    /// </summary>
    private Quaternion targetRotation = Quaternion.Euler(0f, 180f, 0f);
    /// <summary>
    /// True while Update eases the card toward targetPosition and targetRotation; cleared only once
    /// both are reached exactly.
    /// </summary>
    private bool isMove = false;

    // Set from SingleTable, ClientTable
    public Card card;
    public Table table;

    private bool isPlayerDrag;
    private Vector2 offset;
    private Vector3 newPos;
    /// <summary>
    /// Velocity state for SmoothDamp, shared by the automatic move and the player drag.
    /// </summary>
    private Vector3 buttonVelocity = Vector3.zero;
    private float smoothTime = 0.05f; // speed player drag

    /// <summary>
    /// Records which sprite childImage shows, so CheckRotation swaps the sprite once per crossing
    /// rather than every frame.
    /// </summary>
    private bool isFace;
    private bool isInitialized;

    private void Initialize()
    {
        SetGameManagerLink();

        backSprite = GameManager.instance.backs[PlayerPrefs.GetInt(Pref.back)];

        image = GetComponent<Image>();
        childImage = transform.GetChild(0).GetComponent<Image>();

        childImage.gameObject.SetActive(true);
        // The card starts showing its back sprite, which matches isFace starting as false.
        childImage.overrideSprite = backSprite;

        isInitialized = true;
    }

    public void SetCard(Card _card, Table _table)
    {
        // Setup runs only once per object, so SetCard can be called again to rebind the same
        // object to another Card.
        if (!isInitialized)
        {
            Initialize();
        }

        card = _card;
        table = _table;

        SetSprite();
    }

    private void SetSprite()
    {
        deckItem = GameManager.instance.decks[PlayerPrefs.GetInt(Pref.deck)];
        // Reads, by reflection, the DeckItem field named by joining the suit and rank strings, so
        // every suit-rank pair needs a matching Sprite field on DeckItem.
        faceSprite = (Sprite)deckItem.GetType().GetField(card.suit + card.rank).GetValue(deckItem);
    }

    private void SetBackSprite()
    {
        backSprite = GameManager.instance.backs[PlayerPrefs.GetInt(Pref.back)];
    }

    private void CheckRotation()
    {
        // A local Y angle from 90 to 270 degrees means the card faces away and must show its back;
        // otherwise it must show its face. Example: at 200 degrees with isFace true, SetImage
        // switches to the back.
        if (transform.localRotation.eulerAngles.y >= 90f && transform.localRotation.eulerAngles.y <= 270f)
        {
            if (isFace)
            {
                SetImage();
            }
        }
        else
        {
            if (!isFace)
            {
                SetImage();
            }
        }
    }

    private void SetImage()
    {
        if (!isFace)
        {
            childImage.overrideSprite = faceSprite;
        }
        else
        {
            childImage.overrideSprite = backSprite;
        }

        isFace = !isFace;
    }

    private void Update()
    {
        if (!isPlayerDrag && isMove)
        {
            // Position uses a 0.1 second smoothing time with Settings.CardSmooth() as the maximum
            // speed; rotation turns by at most 0.5 × CardSmooth() degrees per second.
            transform.localPosition = Vector3.SmoothDamp(transform.localPosition, targetPosition, ref buttonVelocity, 0.1f, Settings.CardSmooth());
            transform.localRotation = Quaternion.RotateTowards(transform.localRotation, targetRotation, 0.5f * Settings.CardSmooth() * Time.deltaTime);
            CheckRotation();

            // Both values must match the target exactly to stop; until then the card keeps being
            // moved every frame.
            if (transform.localPosition == targetPosition && transform.localRotation == targetRotation)
            {
                isMove = false;
            }
        }

        if (isPlayerDrag)
        {
            // Dragging works in world space, toward the pointer plus the grab offset taken in
            // OnBeginDrag.
            transform.position = Vector3.SmoothDamp(transform.position, newPos, ref buttonVelocity, smoothTime);
        }
    }

    public void SetPosition(bool isSet, Vector3 newPosition, Quaternion newRotation)
    {
        isMove = false;
        targetPosition = newPosition;
        targetRotation = newRotation;
        // Moved last among its siblings so the card draws above the others in the same parent.
        transform.SetAsLastSibling();

        if (isSet)
        {
            transform.localPosition = targetPosition;
            transform.localRotation = targetRotation;
            CheckRotation();
        }
        else
        {
            isMove = true;
            gm.soundManager.PlaySoundDeal();
        }
    }

    public void SetPositionOfTransform(Transform sourceTransform, Transform targetTranform, Quaternion _targetRotation)
    {
        // Converts the target's world position into sourceTransform's local space, because Update
        // applies it as a local position.
        targetPosition = sourceTransform.InverseTransformPoint(targetTranform.position);
        targetRotation = _targetRotation;
        isMove = true;
    }

    public void RotateToFront()
    {
        // Keeps X, zeroes Y and mirrors Z, so the card ends face-up (Y outside 90–270) and
        // CheckRotation shows its face.
        Vector3 currentRotation = new Vector3(transform.localRotation.eulerAngles.x, 0, -1 * transform.localRotation.eulerAngles.z);
        targetRotation = Quaternion.Euler(currentRotation);
        isMove = true;
    }

    public void UnselectCard()
    {
        isMove = true;
        isPlayerDrag = false;
        table.selectedCardByPlayer = null;
    }

    public void OnPointerDown(PointerEventData eventData)
    {
    }

    public void OnPointerClick(PointerEventData eventData)
    {
      // The first click on a movable card selects it and lifts it 40 units. A second click on that
      // card plays it if it matches, otherwise drops it back. isPlayerCanMoveCard also unselects
      // any other selected card and returns false.
      if (table.isPlayerCanMoveCard(this))
      {
        if (table.selectedCardByPlayer == null)
        {
          // Stopping the move keeps Update from pulling the lifted card back to its target;
          // UnselectCard sets isMove again to return it.
          isMove = false;
          table.selectedCardByPlayer = this;
          transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y + 40f,
            transform.localPosition.z);
        }
        else
        {
          if (table.isCardMatch(card))
          {
            table.PlayerTurn(this);
          }
          else
          {
            UnselectCard();
          }
        }
      }
      else if (table.isPlayerCanTakeCard(this))
      {
        // Clicking a card in the play pile while taking is allowed does the same as the play
        // button.
        table.PressButtonPlay();
      }
    }

    void IBeginDragHandler.OnBeginDrag(PointerEventData eventData)
    {
        // Keeps the distance between card and press point, so the card does not jump onto the
        // pointer.
        offset = (Vector2)transform.position - eventData.pressPosition;
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (table.isPlayerCanMoveCard(this))
        {
            isPlayerDrag = true;
            newPos = new Vector3(eventData.position.x + offset.x, eventData.position.y + offset.y, 0);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (isPlayerDrag)
        {
            isPlayerDrag = false;
            // A card dropped below its local origin (y under zero), or one that does not match,
            // goes back to its place.
            if (transform.localPosition.y < 0 || !table.isCardMatch(card))
            {
                UnselectCard();
            }
            else
            {
                table.PlayerTurn(this);
            }
        }
        else
        {
            // A drag that never became a player drag still clears the selection.
            UnselectCard();
        }
    }
}
