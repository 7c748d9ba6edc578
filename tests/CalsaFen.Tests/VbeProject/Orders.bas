Attribute VB_Name = "Orders"
Option Explicit

Private Declare Function GetTickCount Lib "kernel32" () As Long
Public OrderCount As Long
Private mTotal As Currency

Public Enum OrderState
    osOpen = 1
    ' shipped orders
    osShipped = 2
End Enum

Private Type OrderLine
    Item As String
    Quantity As Integer
End Type

Public Sub AddOrder(ByVal amount As Currency)
    OrderCount = OrderCount + 1
    mTotal = mTotal + amount
End Sub

Public Function Total() As Currency
    Total = mTotal
End Function

Public Property Get Count() As Long
    Count = OrderCount
End Property

Public Property Let Count(ByVal value As Long)
    OrderCount = value
End Property
