CREATE TABLE [SampleInfoTable] (id int IDENTITY PRIMARY KEY,
    Name nvarchar(100), Email nvarchar(100), Phone nvarchar(50), Address nvarchar(200))
GO
CREATE PROCEDURE sp_sample_info @id int, @Name nvarchar(100), @Email nvarchar(100), @Phone nvarchar(50),
    @Address nvarchar(200), @Action nvarchar(10)
AS
INSERT INTO [SampleInfoTable] (Name, Email, Phone, Address) SELECT @Name, @Email, @Phone, @Address
    WHERE @Action = 'Insert';
UPDATE [SampleInfoTable] SET Name = @Name, Email = @Email, Phone = @Phone, Address = @Address
    WHERE id = @id AND @Action = 'Update';
GO
