/// <summary>
/// The statistics panel GameManager links; a plain panel (see PanelControl for the scene convention).
/// </summary>
public class PanelStatistics : PanelControl
{
}
