/*
 * Holds a vehicle's health, armour, munitions and fuel, and applies damage. Armour is a set of
 * child parts tagged "armour" that are shown or hidden one at a time; each shown piece is worth 10
 * armour, which reduces later damage. Heavy hits knock pieces off as physics debris. When health
 * drops below zero, an object tagged Enemy drops pickups, spawns its wreck and an explosion, and
 * is destroyed.
 */
using UnityEngine;
using System.Collections.Generic;
[System.Serializable]
public  class vehicleState : MonoBehaviour
{
    /// <summary>
    /// Changed only by addPiece and removePiece, in steps of 10.
    /// </summary>
    private  float armour;
    private  List<Transform> activeArmour;
    private  List<Transform> inactiveArmour;
    
    public  float health = 100f;
    
    private  float munitions = 100;
    
    private  float fuel = 100;
    private  float maxFuel = 100;
    private  float maxMunitions = 100;
    private  float maxHealth = 100;
    
    private  float lastDamage;
    
    public  GameObject destroyedMesh;
    
    public  bool fireproof;
    
    private  bool dead;
    
    public virtual void Awake()
    {
        
        activeArmour = new List<Transform>();
        inactiveArmour = new List<Transform>();
        // All armour pieces start hidden and inactive; code such as bandvagonScript's Start
        // reveals them through modifyArmour.
        foreach (Component c in GetComponentsInChildren(typeof(Transform))){
            if (c.tag == "armour"){
                inactiveArmour.Add(c.transform);
                c.renderer.enabled = false;
            }
        }
    }
    
    public virtual void takeDamage(float amount)
    {
        applyDamage(amount);
    }

    public virtual void applyDamage(float amount){
        
        // Damage adds up across hits; once the total passes 20, it resets and one piece is knocked
        // off.
        lastDamage += amount;
        if (lastDamage > 20){
            lastDamage = 0;
            removePiece();
        }
        // Damage is scaled by (125 − armour)%. At 0 armour it is ×1.25, at 100 it is ×0.25, and a
        // hit of 20 at armour 50 removes 15 health.
        health = health - (amount * (125f - armour) / 100f); //the primary damage formula for the game.
        if ((health < 0) && !dead){
            // die returns at once for objects not tagged Enemy, so for those dead stays false and
            // nothing else happens.
            die();
        }
        
    }
    
    public virtual float getHealth()
    {
        return health;
    }
    
    public virtual float getArmour()
    {
        return armour;
    }
    
    public virtual float getAmmo()
    {
        return this.getMunitions();
    }
    
    public virtual float getMunitions()
    {
        return munitions;
    }
    
    public virtual float getFuel()
    {
        return fuel;
    }
    
    public virtual void modifyHealth(float amount)
    {
        health += amount;
        if (health > maxHealth){
            health = maxHealth;
        }
    }
    
    public virtual void modifyArmour(float amount)
    {
        // Only the rounded-up values before and after are compared, so one call adds or removes at
        // most one piece whatever the amount. The stored armour is then changed by that piece
        // alone.
        int oldArmour = (int)Mathf.Ceil(armour);
        if (armour > 100){
            armour = 100;
        }
        int newArmour = (int)Mathf.Ceil(armour+amount);
        if (oldArmour > newArmour){
            removePiece();
        }
        else if (oldArmour < newArmour){
            addPiece();
        }
        
    }
    
    public virtual void modifyAmmo(float amount)
    {
        this.modifyMunitions(amount);
    }
    
    public virtual void modifyMunitions(float amount)
    {
        munitions += amount;
        if (munitions < 0){
            munitions = 0;
        }
        else if (munitions > maxMunitions){
            munitions = maxMunitions;
        }
    }
    
    public virtual void modifyFuel(float amount)
    {
        fuel += amount;
        if (fuel < 0){
            fuel = 0;
        }
        else if (fuel > maxFuel){
            fuel = maxFuel;
        }
    }
    
    public virtual void die()
    {
        if (tag != "Enemy"){
            return;
        }
        // The int overload of Random.Range excludes its upper bound, so each armour pickup is
        // offset by -1 or 0 on x and z.
        Instantiate(Resources.Load("Pickups/armourPickup",typeof(GameObject)),transform.position + new Vector3(Random.Range(-1,1),1,Random.Range(-1,1)),transform.rotation);
        Instantiate(Resources.Load("Pickups/armourPickup",typeof(GameObject)),transform.position + new Vector3(Random.Range(-1,1),1,Random.Range(-1,1)),transform.rotation);
        // Values 0–2: 1 drops fuel, 2 drops health, and 0 drops bullets.
        int ammoRand = Random.Range(0,3);
        if (ammoRand == 1){
            Instantiate(Resources.Load("Pickups/fuelPickup",typeof(GameObject)),transform.position + new Vector3(0,1,0),transform.rotation);
        }
        else if (ammoRand == 2){
            Instantiate(Resources.Load("Pickups/healthPickup",typeof(GameObject)),transform.position + new Vector3(0,1,0),transform.rotation);
        }
        else {
            Instantiate(Resources.Load("Pickups/bulletPickup",typeof(GameObject)),transform.position + new Vector3(0,1,0),transform.rotation);
        }
        dead = true;
        if (destroyedMesh){
            var clone = (GameObject)Instantiate(destroyedMesh,transform.position,transform.rotation);
            // The wreck keeps the vehicle's momentum.
            clone.rigidbody.velocity = rigidbody.velocity;
        }
        var explClone = Instantiate(Resources.Load("Emitters/SmallFires/smallExplosion",typeof(GameObject)),transform.position,transform.rotation);
        Destroy(explClone,2);
        Destroy(gameObject);
    }
    
    public virtual bool Fireproof()
    {
        return fireproof;
    }
    
    public virtual void addPiece()
    {
        if (inactiveArmour.Count == 0){
            return;
        }
        // A random hidden piece is shown and moved to the active list.
        int num = Random.Range(0,inactiveArmour.Count);
        this.inactiveArmour[num].renderer.enabled = true;
        this.activeArmour.Add(this.inactiveArmour[(num)]);
        this.inactiveArmour.RemoveAt(num);
        armour += 10;
    }
    
    public virtual void removePiece()
    {
        if (activeArmour.Count == 0){
            return;
        }
        int num = Random.Range(0,activeArmour.Count);
        // A copy of the piece flies off, and the original is hidden and returned to the inactive
        // list. The copy is pushed outward along its offset from the parent, with an impulse of 50
        // times that offset, and removed after 3 seconds.
        var flyingPiece = (Transform)Instantiate(activeArmour[num],activeArmour[num].transform.position,activeArmour[num].transform.rotation);
        flyingPiece.localScale = transform.localScale;
        
        flyingPiece.gameObject.AddComponent(typeof(Rigidbody));
        flyingPiece.gameObject.rigidbody.AddForce(activeArmour[num].transform.parent.rotation * activeArmour[num].transform.localPosition * 50,ForceMode.Impulse);
        flyingPiece.gameObject.AddComponent("SphereCollider");
        Destroy(flyingPiece.gameObject,3);
        this.activeArmour[num].renderer.enabled = false;
        this.inactiveArmour.Add(this.activeArmour[num]);
        this.activeArmour.RemoveAt(num);
        armour -= 10;
        
    }
}
