// Stand-in for the shop panel, whose purchases went to a billing service: nothing is bought here
// and no purchase is ever granted. A plain panel (see PanelControl for the scene convention).
public class PanelShop : PanelControl
{
}
