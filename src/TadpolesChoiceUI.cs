/*
 * Drives the tadpole and pacifier selection screen. Awake builds one hidden preview per tadpole
 * type in the configured index range. NextChar and NextPacifier only move the current indices, and
 * Update notices the change and redraws. The OK button appears only when both the tadpole and the
 * pacifier are owned. Purchases go through IAPManager with handlers that remove themselves, and
 * ConfirmSelection writes the choice to TadpolesManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SIS;

public class TadpolesChoiceUI : MonoBehaviour {
    public int numberOfChar = 4;
    private int previousDisplayCharacter;

    private int currentDisplayCharacter;
    public int minCharIndex = 0;
    public int maxCharIndex = 3;
    public GameObject CharacterAnchor;
    public GameObject PacifierGO;
    private int currentPacifier;
    private int previousPacifier;
    private int numberOfPacifier;
    public GameObject UnlockButton;
    public GameObject OKButton;
    public GameObject CoinImage;
    public GameObject CostText;
    public GameObject PacifierCostText;
    public GameObject PacifierLockedText;
    public GameObject TadpoleName;
    public GameObject TadpoleLockedText;
    public GameObject PacifierLockedText2;
    bool isTadpoleAvaliable;
    bool isPacifierAvaliable;

    List<TadpolesManager.TadpoleType> TadpoleTypes;
    List<GameObject> AllPlayerDisplay;

    void Awake()
    {
        // Overrides any inspector value. For example, a range of 0 to 3 gives 4.
        numberOfChar = maxCharIndex - minCharIndex + 1;
        // Initiate must fill AllPlayerDisplay before DisplayCharacter indexes into it.
        Initiate();
        DisplayCharacter(0);
        numberOfPacifier = TadpolesManager.Instance.Pacifiers.Count;
    }

    void Initiate()
    {
        AllPlayerDisplay = new List<GameObject>();
        TadpoleTypes = new List<TadpolesManager.TadpoleType>();
        for (int i = minCharIndex; i <= maxCharIndex; i++)
        {
            // Ids missing from AllTadpoleTypes are skipped. List positions match ids only when the
            // range starts at 0 and has no gaps.
            if (TadpolesManager.Instance.AllTadpoleTypes.TryGetValue(i, out TadpolesManager.TadpoleType value))
            {
                TadpoleTypes.Add(value);
                GameObject o = Instantiate(value.TadpolePlayerPrefab, CharacterAnchor.transform,false);

                
                o.GetComponentInChildren<CarInputKeyboard>().SetEnableControl(false);
                o.GetComponentInChildren<CarController>().DisableMovement();
                AllPlayerDisplay.Add(o);
                o.transform.localPosition = new Vector3(0,0);
                o.SetActive(false);
            }
        }
    }

    // Update is called once per frame
    void Update () {
		// Comparing against the previous index makes the redraw happen once per change rather than
		// every frame.
		if(previousDisplayCharacter != currentDisplayCharacter)
        {
            DisplayCharacter(currentDisplayCharacter);
            previousDisplayCharacter = currentDisplayCharacter;

        }
        if (previousPacifier != currentPacifier)
        {
            UpdatePacifier(currentPacifier);
            previousPacifier = currentPacifier;
        }
    }

    public void NextChar(int index)
    {
        // Clamps rather than wraps. With 4 characters, index 3 plus 1 stays at 3, and 0 minus 1
        // stays at 0.
        if(currentDisplayCharacter + index > numberOfChar - 1)
        {
            currentDisplayCharacter = numberOfChar - 1;           
        }
        else if(currentDisplayCharacter + index  < 0)
        {
            currentDisplayCharacter = 0;
        }
        else
        {
            currentDisplayCharacter += index;
        }
    }

    public void NextPacifier(int index)
    {
        // Same clamping as NextChar, bounded by the pacifier count read in Awake.
        if (currentPacifier + index > numberOfPacifier - 1)
        {
            currentPacifier = numberOfPacifier - 1;
        }
        else if (currentPacifier + index < 0)
        {
            currentPacifier = 0;
        }
        else
        {
            currentPacifier += index;
        }
    }

    public void DisplayCharacter(int index)
    {
        // Update assigns previousDisplayCharacter only after this call, so it still holds the old
        // index and hides the outgoing preview.
        AllPlayerDisplay[previousDisplayCharacter].SetActive(false);
        // Points PacifierGO at the new preview's pacifier, so the current pacifier choice carries
        // over to the new character.
        PacifierGO = AllPlayerDisplay[index].GetComponentInChildren<Sperm>().Pacifier;
        UpdatePacifier(currentPacifier);
        AllPlayerDisplay[index].SetActive(true);
        isTadpoleAvaliable = TadpolesManager.Instance.MyTadpoleCollection[index];
        UnlockButton.SetActive(!isTadpoleAvaliable);
        TadpoleLockedText.SetActive(!isTadpoleAvaliable);
        CoinImage.SetActive(!isTadpoleAvaliable);
        CostText.SetActive(!isTadpoleAvaliable);
        TadpoleName.GetComponent<Text>().text = GameFramework.Localisation.GlobalLocalisation.GetText("TadpoleName." + index, null, false);
        // The cost shown is the first virtual price amount of the tadpole's IAP product, or "not
        // found" when there is no such product.
        if (IAPManager.GetIAPObject(TadpolesManager.Instance.AllTadpoleTypes[index].IAPString)!=null)
        {
           List < IAPCurrency > costList= IAPManager.GetIAPObject(TadpolesManager.Instance.AllTadpoleTypes[index].IAPString).virtualPrice;
            CostText.GetComponent<Text>().text = string.Empty + costList[0].amount;
        }
        else
        {
            CostText.GetComponent<Text>().text = "not found";
        }
        UpdateButtons();
    }

    public void UpdatePacifier(int index)
    {
        // A null sprite entry leaves isPacifierAvaliable and the lock texts as they were.
        if (TadpolesManager.Instance.Pacifiers[index] != null)
        {
            PacifierGO.GetComponent<SpriteRenderer>().sprite = TadpolesManager.Instance.Pacifiers[index];
            isPacifierAvaliable = TadpolesManager.Instance.MyPacifiersCollection[index];
            PacifierLockedText.SetActive(!isPacifierAvaliable);
            PacifierLockedText2.SetActive(!isPacifierAvaliable);
        }
        UpdateButtons();
    }

    private void UpdateButtons()
    {
        OKButton.SetActive(isTadpoleAvaliable && isPacifierAvaliable);
    }

    public void ConfirmSelection()
    {

        // Only an owned tadpole is confirmed. The pacifier index is stored alongside it without
        // its own ownership check.
        if(TadpolesManager.Instance.MyTadpoleCollection[currentDisplayCharacter])
        {
            TadpolesManager.Instance.SetCurrentTadpoleType(TadpoleTypes[currentDisplayCharacter].GetTadpoleID());
            TadpolesManager.Instance.SetCurrentPacifierType(currentPacifier);
        }
    }

    public void Unlock()
    {
        // Handlers are attached before PurchaseProduct so they receive whichever event the
        // purchase raises.
        IAPManager.purchaseSucceededEvent += OnPurchaseTadpoleSucceedded;
        IAPManager.purchaseFailedEvent += OnPurchaseFailed;
        IAPManager.PurchaseProduct(TadpolesManager.Instance.AllTadpoleTypes[currentDisplayCharacter].IAPString);
        // If the product is already recorded as purchased, the tadpole is unlocked at once.
        // UnlockTadpole's ownership check keeps a later success event from unlocking it twice.
        if(DBManager.isPurchased(TadpolesManager.Instance.AllTadpoleTypes[currentDisplayCharacter].IAPString))
        {
            UnlockTadpole();
        }
        UpdateButtons();
    }

    public void BuyPacifier()
    {
        IAPManager.purchaseSucceededEvent += OnPurchasePacifierSucceedded;
        IAPManager.purchaseFailedEvent += OnPurchaseFailed;
        // The product id is built from the index, for example "pacifier_2" for index 2.
        IAPManager.PurchaseProduct("pacifier_" +currentPacifier);
        if (DBManager.isPurchased("pacifier_" + currentPacifier))
        {
            UnlockPacifier();
        }
        UpdateButtons();
    }

    private void UnlockTadpole()
    {
        if(!TadpolesManager.Instance.MyTadpoleCollection[currentDisplayCharacter])
        {
            // Redrawing only when TadpolesManager reports a successful unlock refreshes the lock
            // texts, cost and buttons.
            if(TadpolesManager.Instance.UnlockTadpole(TadpoleTypes[currentDisplayCharacter].GetTadpoleID()))
            {
                DisplayCharacter(currentDisplayCharacter);
            }
        }
        UpdateButtons();
            
    }

    private void UnlockPacifier()
    {
        if (!TadpolesManager.Instance.MyPacifiersCollection[currentPacifier])
        {
            // On success, UpdatePacifier refreshes the pacifier lock texts and the OK button.
            if (TadpolesManager.Instance.UnlockPacifier(currentPacifier))
            {
                UpdatePacifier(currentPacifier);
            }
        }
    }




    private void OnPurchaseTadpoleSucceedded(string s)
    {
        Debug.Log(s + " is Purchased");
        UnlockTadpole();


        // The event is logged with the IAP string of the tadpole on display when the event
        // arrives, and then the handler removes itself.
        UnityEngine.Analytics.AnalyticsEvent.ItemAcquired(UnityEngine.Analytics.AcquisitionType.Soft, "IAPBuy", 1, TadpolesManager.Instance.AllTadpoleTypes[currentDisplayCharacter].IAPString, null, null, null, null);
        IAPManager.purchaseSucceededEvent -= OnPurchaseTadpoleSucceedded;
    }

    private void OnPurchasePacifierSucceedded(string s)
    {
        Debug.Log(s + " is Purchased");
        UnlockPacifier();

        UnityEngine.Analytics.AnalyticsEvent.ItemAcquired(UnityEngine.Analytics.AcquisitionType.Premium, "CoinsBuy", 1, "pacifier_" + currentPacifier, null, null, null, null);
        IAPManager.purchaseSucceededEvent -= OnPurchasePacifierSucceedded;
    }

    private void OnPurchaseFailed(string error)
    {
        // All three handlers are removed, so none of them fires on a later purchase after a
        // failure.
        IAPManager.purchaseFailedEvent -= OnPurchaseFailed;
        IAPManager.purchaseSucceededEvent -= OnPurchaseTadpoleSucceedded;
        IAPManager.purchaseSucceededEvent -= OnPurchasePacifierSucceedded;
    }


    public void CloseUI()
    {
        TadpoleLockedText.SetActive(false);
        PacifierLockedText2.SetActive(false);
    }

    public void UpdatePacifierCost()
    {

        if (IAPManager.GetIAPObject("pacifier_" + currentPacifier) != null)
        {
            
            // Pacifiers show the product's realPrice string, whereas tadpoles show a virtual
            // currency amount.
            string cost = IAPManager.GetIAPObject("pacifier_" + currentPacifier).realPrice;

            PacifierCostText.GetComponent<Text>().text = string.Empty + cost;
        }
        else
        {
            PacifierCostText.GetComponent<Text>().text = "not found";
        }
    }

}
