/// <summary>
/// User gender values: unisex, male or female.
/// </summary>
public enum UserGender {Unisex, Male, Female}
