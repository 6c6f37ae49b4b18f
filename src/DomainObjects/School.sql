CREATE TABLE Persons
(
    PersonID int IDENTITY(1,1) PRIMARY KEY,
    FirstName nvarchar(50),
    LastName nvarchar(50),
    DOB datetime,
    DateModified datetime
);

CREATE TABLE Addresses
(
    AddressID int IDENTITY(1,1) PRIMARY KEY,
    PersonID int REFERENCES Persons(PersonID),
    Street nvarchar(100)
);
