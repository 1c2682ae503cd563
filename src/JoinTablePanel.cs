/*
 * Shows a listed table's rule differences, asks for a password only when that table has one, and
 * passes the typed text to the table's Join.
 */
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// This script is at a panel asking for a password to join table
/// </summary>
public class JoinTablePanel : PanelControl
{
    #region Fields   
    public Button btnOk;
    public Button btnCancel;
    public GameObject passwordDescription;
    public InputField input;

    public Text headMessage;
    public Text differenceMessage;
    public GameObject wrongPassword;

    ListedTableControl table;
    #endregion

    #region Methods
    public override void Initialize()
    {
        base.Initialize();

        btnOk.onClick.AddListener(OkClicked);
        btnCancel.onClick.AddListener(CancelClicked);
    }
    public void Show(ListedTableControl _table)
    {
        // The button listeners are added on the first Show, while isInitialized is false.
        if (!isInitialized) Initialize();

        table = _table;

        // An empty compareText selects the heading for no differing rules.
        if (table.compareText == string.Empty)
            headMessage.text = gm.localizationManager.GetLocalizedValue("lbj_nodifferingrules");
        else
            headMessage.text = gm.localizationManager.GetLocalizedValue("lbj_differingrules");

        differenceMessage.text = table.compareText;
     
        if (table.password == string.Empty)
        {
            passwordDescription.SetActive(false);
            input.gameObject.SetActive(false);
        }
        else
        {
            passwordDescription.SetActive(true);
            input.gameObject.SetActive(true);
        }

        // Each fresh Show hides the wrong-password warning.
        wrongPassword.SetActive(false);

        Open();
    }
    void OkClicked()
    {
        table.Join(input.text);
        Close();
    }
    // The server refused the password that OkClicked sent
    public void ShowWrongPassword()
    {
        // The table reference still points to the last listed table, so pressing OK again retries
        // the same join.
        gm.waitingPanel.Close();
        Open();
        wrongPassword.SetActive(true);
    }
    void CancelClicked()
    {
        Close();
    }
    #endregion
}
