/*
 * Mini-game that disables camera controls when it starts. CheckWin marks the game won and then
 * runs the win action, without testing any condition first.
 */
using UnityEngine;

public class GearedDoorPuzzle : MiniGame
{
    public ActionOnHelper ActionOnWin;
    
    public GearedDoorPuzzle()
    {
    }
    
    private void Start()
    {
        MiniGame_Initialize(this.gameObject);
        var cam = SceneController.instance.GameCamera.GetComponent<CameraControls>();
        cam.bDisabled = true;
    }
    
    private void Update()
    {
    }
    
    public void CheckWin()
    {
        MiniGame_Win();
        ActionOnWin.RunAction(this.gameObject, null);
    }
}
