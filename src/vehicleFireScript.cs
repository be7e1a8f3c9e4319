/*
 * Reads the four fire and ability buttons when input is enabled. Every frame it broadcasts a start
 * or an end message for each button to all components on the same object, which is how
 * bandvagonScript's flags get set. With input disabled, other code can set the public flags
 * directly and the broadcasts still follow them.
 */
using UnityEngine;
[System.Serializable]
public  class vehicleFireScript : MonoBehaviour
{
    public  bool priFire;
    
    public  bool secFire;
    
    public  bool priAbil;
    
    public  bool secAbil;
    
    private  bool getInput;
    
    public virtual void SetUserInput(bool enabled)
    {
        getInput = enabled;
    }
    
    public virtual void Awake()
    {
        // Copies vehicleControl's input flag once at Awake; later changes to
        // vehicleControl.getInput are not followed, so SetUserInput has to be called on both.
        getInput = (GetComponent(typeof(vehicleControl)) as vehicleControl).getInput;
    }
    
    public virtual void Update()
    {
        if (getInput){
            priFire = Input.GetButton("primaryFire");
            secFire = Input.GetButton("secondaryFire");
            priAbil = Input.GetButton("primaryAbility");
            secAbil = Input.GetButton("secondaryAbility");
        }
        // A message is sent every frame in either case, so a receiver's flag is held up or cleared
        // without relying on press or release events.
        if (priFire){
            SendMessage("primaryFire",SendMessageOptions.DontRequireReceiver);
        }
        else {
            SendMessage("endPF",SendMessageOptions.DontRequireReceiver);
        }
        
        if (secFire){
            SendMessage("secondaryFire",SendMessageOptions.DontRequireReceiver);
        }
        else {
            SendMessage("endSF",SendMessageOptions.DontRequireReceiver);
        }
        
        if (priAbil){
            SendMessage("primaryAbility",SendMessageOptions.DontRequireReceiver);
        }
        else {
            SendMessage("endPA",SendMessageOptions.DontRequireReceiver);
        }
        
        if (secAbil){
            SendMessage("secondaryAbility",SendMessageOptions.DontRequireReceiver);
        }
        else {
            SendMessage("endSA",SendMessageOptions.DontRequireReceiver);
        }
        
    }
}
