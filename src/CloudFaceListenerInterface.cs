public interface CloudFaceListenerInterface
{

    // Invoked on detection of a single face.
    //   userIndex - 0 means cumulative data, 1 and above are for individual faces
    //   gender - the gender of the user
    //   age	- the age of the user
    //	 smile - degree of smile of the user 	
    void UserFaceDetected(int userIndex, UserGender gender, float age, float smile);

}
