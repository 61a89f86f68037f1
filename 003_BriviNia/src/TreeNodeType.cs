 
/*
 * Numbers tree node kinds from 1, so the default value 0 matches no member.
 */
namespace BriviNia. Structures.Base 
{ 
    public enum TreeNodeType 
    { 
        Customer =1, 
        Objects =2, 
        SubObjects =3, 
        Measurement =4 
    } 
}
